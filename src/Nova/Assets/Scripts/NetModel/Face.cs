/// <summary>
/// Face entry whose resource is looked up from resourceCode through DataHelper on every read.
/// </summary>
public class Face : IdName
{
	public int type { get; set; }

	public string resourceCode { get; set; }

	public Resource resource
	{
		get {
			return DataHelper.GetResource (resourceCode);
		}
	}
}
