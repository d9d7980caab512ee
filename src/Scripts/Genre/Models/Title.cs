
/// <summary>
/// Title definition with sort number, description and progress template; its resource is fetched by
/// code on each read.
/// </summary>
[JsonFx.Json.JsonOptIn]
public class Title : IdName
{
	public Title() {}
	public int sn { get; set; }
	public string description { get; set; }
	public string resourceCode { get; set; }
	public string progressTemplate { get; set; }

	public Resource resource {
		get { return DataHelper.GetResource (resourceCode); }
	}
}
