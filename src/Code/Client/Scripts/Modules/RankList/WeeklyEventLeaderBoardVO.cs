using System.Collections.Generic;

/// <summary>
/// The answer of GetWeeklyChallengeRank: the leaderboard of one weekly challenge event, the player's own rank,
/// and the events that can be chosen.
/// </summary>
public class WeeklyEventLeaderBoardVO
{
    public long eventId { get; set; }

    public List<WeeklyEventInfo> events { get; set; }

    public LeadingBoardItem myRank { get; set; }

    public List<LeadingBoardItem> topList { get; set; }
}
