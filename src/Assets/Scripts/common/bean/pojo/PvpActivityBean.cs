/// <summary>
/// Identifies an activity by id, together with a subtype and site id.
/// </summary>
public class PvpActivityBean
{
    public int subtype { get; set; }

    public int siteId { get; set; }
    
    public string activityId { get; set; }
}
