/// <summary>
/// Table: mercenary_video.
/// </summary>
public class MercenaryVideo : CModel
{
    /// <summary>
    /// Rows vary by language, so one mercenary can have several URLs.
    /// </summary>
    public int mercenaryId { get; set; }
    public string language { get; set; }
    public string url { get; set; }
}
