/// <summary>
/// A weekly challenge event listed on the weekly-challenge leaderboard.
/// </summary>
public class WeeklyEventInfo
{
    public long id { get; set; }

    public string name { get; set; }

    public long endTime { get; set; }
}
