/// <summary>
/// Minimal site data for list and map views. status defaults to -1, the value ChapterVO passes when
/// the actor has no matching record for the site.
/// </summary>
public class SiteVO {

    public SiteVO() {
    }

    public int siteId { get; set; }
    public int sn { get; set; }
    public int status { get; set; }

    public string headerImage { get; set; }
    public int type { get; set; }
    public int chapterId { get; set; }

    public static SiteVO Initialize(Site site, int status = -1) {
        SiteVO vo = new SiteVO() {
            siteId = site.id,
            sn = site.sn,
            status = status,
            type = site.type,
            chapterId = site.chapterId,
            headerImage = site.GeBossTinyIcon()
        };
        return vo;
    }
}
