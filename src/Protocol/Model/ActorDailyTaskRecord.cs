/// <summary>
/// Daily task state: credit, credit requirement, chest code and the next refresh time.
/// </summary>
public class ActorDailyTaskRecord
{
    public long nextRefreshTime { get; set; }
    public int credit { get; set; }
    public int creditRequirement { get; set; }
    public string chestCode { get; set; }
}
