
/// <summary>
/// Money type config whose resource is fetched through DataHelper from resourceCode on each read.
/// </summary>
public class GoodsMoneyConfig : CModel
{
	public GoodsMoneyConfig()
	{
	}	

	public int type { get; set; }

	public string name { get; set; }

	public string resourceCode { get; set; }

	public Resource resource {
		get {
			return DataHelper.GetResource(resourceCode);
		}
	}
}
