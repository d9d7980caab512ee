/// <summary>
/// Map setup data with id, site id, name, size, a tile data string and a trap data string.
/// TransformFromSiteMap builds one by copying a SiteMap's fields and attaching the given siteId.
/// </summary>
public class CombatInitMapVO
{

    public CombatInitMapVO()
    {
    }

    public int id { get; set; }
    public int siteId { get; set; }
    public string name { get; set; }
    public int width { get; set; }
    public int height { get; set; }
    public string data { get; set; }
	public string trapData {get; set;}

    public static CombatInitMapVO TransformFromSiteMap(int siteId, SiteMap siteMap)
    {
        CombatInitMapVO initMapVO = new CombatInitMapVO();
        initMapVO.id = siteMap.id;
        initMapVO.siteId = siteId;
        initMapVO.name = siteMap.name;
        initMapVO.width = siteMap.width;
        initMapVO.height = siteMap.height;
        initMapVO.data = siteMap.data;
		initMapVO.trapData = siteMap.trapData;
        return initMapVO;
    }

}
