/// <summary>
/// Table: origin.
/// </summary>
public class Origin : IdName
{
    public int type { get; set; }
    public string description { get; set; }
    public string parameters { get; set; }
    public string path { get; set; }
    public string resourceCode { get; set; }

    /// <summary>
    /// Resource row resolved from resourceCode through DataHelper each time the property is read.
    /// </summary>
    public Resource resource
    {
        get { return DataHelper.GetResource(resourceCode); }
    }
}
