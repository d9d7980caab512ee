
/// <summary>
/// Tag definition with name, description and a visibility flag; its resource is looked up by code
/// on each read.
/// </summary>
[JsonFx.Json.JsonOptIn]
public class Tag : CModel
{
	public Tag() {}
	public int id { get; set; }
	public string name { get; set; }
	public string description { get; set; }
	public string resourceCode { get; set; }
	public bool visible { get; set; }

	public Resource resource {
		get { return DataHelper.GetResource (resourceCode); }
	}
}
