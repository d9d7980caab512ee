/// <summary>
/// A PvP season's id, serial number, begin and end times, and rule.
/// </summary>
public class PvpSeason
{
    public int id { get; set; }
    public int sn { get; set; }
    public long beginTime { get; set; }
    public long endTime { get; set; }
    public string rule { get; set; }
}
