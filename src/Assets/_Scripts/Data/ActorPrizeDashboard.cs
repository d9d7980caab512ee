/*
 * Holds prize dashboard data: check-in time, monthly card, free-fitness flags by key and the arena
 * daily chest. The constant names its update event.
 */
using System;


public class ActorPrizeDashboard : Model
{
    public const string ACTOR_PRIZEDASHBOARD_UPDATED = "Actor_prizeDashBoard_updated";

    public Int64 checkInTime { get; set; }

    public TimeValueBean monthlyCard { get; set; }

    public IntJsonMap<Boolean> freeFitness { get; set; }

    public ObjectValueBean<ArenaDailyRankingChest> arena { get; set; }
}
