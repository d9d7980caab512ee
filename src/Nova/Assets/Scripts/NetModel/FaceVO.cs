/// <summary>
/// Face data holding its Resource object directly rather than a code.
/// </summary>
public class FaceVO : Model
{
	public int id { get; set; }

	public string name { get; set; }

	public int type { get; set; }

	public int showOnQueue { get; set; }

	public Resource resource { get; set; }
}
