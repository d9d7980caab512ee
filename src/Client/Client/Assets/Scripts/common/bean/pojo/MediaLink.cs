/// <summary>
/// Table: media_link.
/// </summary>
public class MediaLink : CModel
{
    /// <summary>
    /// Plain row; resource is looked up by resourceCode on every read, so it reflects whatever
    /// DataHelper currently holds.
    /// </summary>
    public int sn { get; set; }
    public string code { get; set; }
    public string name { get; set; }
    public string url { get; set; }
    public string resourceCode { get; set; }
    public string language { get; set; }

    public Resource resource
    {
        get { return DataHelper.GetResource(resourceCode); }
    }
}
