/// <summary>
/// Identifies a PvP game by id, type, subtype and activity id.
/// </summary>
public class PvpGameBean
{
    public string id { get; set; }
    public int type { get; set; }
    public int subtype { get; set; }
    public string activityId { get; set; }
}
