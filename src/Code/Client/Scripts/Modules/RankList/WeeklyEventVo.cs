using System.Collections.Generic;

/// <summary>
/// What the leaderboard view shows of a weekly challenge: the chosen event, the events to choose from, the players.
/// </summary>
public class WeeklyEventVo
{
    public long eventId { get; set; }

    public List<WeeklyEventInfo> events { get; set; }

    public List<RankPlayerVO> rankPlayerVO { get; set; }

    // The chosen event among the events, or null.
    public WeeklyEventInfo GetCurWeeklyEventVo()
    {
        return events == null ? null : events.Find(x => x.id == eventId);
    }
}
