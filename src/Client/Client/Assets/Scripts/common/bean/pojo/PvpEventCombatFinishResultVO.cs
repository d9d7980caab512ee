/*
 * Combat finish reply holding the dashboard, both racers, the winner id, init data, a raw changes
 * string, rewards and a score. Some members are fields and others are properties.
 */
using System.Collections.Generic;

public class PvpEventCombatFinishResultVO : Model
{
    public ActorPvpEventDashboard dashboard;
    public RaceActor rivaler { get; set; }

    public RaceActor challenger { get; set; }

    public long winnerId;

    public CombatInitDataVO combatInitDataVo { get; set; }

    public string changes;

    public List<Acquisition> rewards;

    public int twitchTournamentScore;
}
