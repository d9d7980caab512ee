/// <summary>
/// Table: mine.
/// </summary>
public class Mine : CModel
{
    public int chapterId { get; set; }
    public string name { get; set; }
    public int level { get; set; }
    public int actorLevelRequirement { get; set; }
    public int demoteLimit { get; set; }
    public int promoteLimit { get; set; }
    public string chestCode { get; set; }
    public string resourceCode { get; set; }
    public int duration { get; set; }

    /// <summary>
    /// Both resource and chest are looked up on each read, by resourceCode and chestCode
    /// respectively; nothing is cached on the row.
    /// </summary>
    public Resource resource
    {
        get { return DataHelper.GetResource(resourceCode); }
    }

    public Chest chest
    {
        get { return DataHelper.GetChest(chestCode); }
    }
}
