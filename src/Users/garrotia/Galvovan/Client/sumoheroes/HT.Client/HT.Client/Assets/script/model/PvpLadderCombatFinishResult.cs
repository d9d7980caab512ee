/*
 * Carries a finished ladder combat's outcome: winner, score change, daily win reward count,
 * rewards, dashboard, both combatants and combat init data.
 */
using System.Collections.Generic;

public class PvpLadderCombatFinishResult
{
    public int guildExpeditionFreeTicket = 0;

    public long winnerId { get; set; }
    public double scoreChange { get; set; }
    public int dailyWinnerRewardCount { get; set; }
    public List<Acquisition> rewards { get; set; }
    public ActorPvpLadderDashboard dashboard { get; set; }
    public RaceActor rivaler { get; set; }
    public RaceActor challenger { get; set; }
    public CombatInitDataVO combatInitDataVo { get; set; }
}
