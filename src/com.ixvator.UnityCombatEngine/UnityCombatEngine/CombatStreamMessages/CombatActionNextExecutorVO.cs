/*
 * Announces the next role to act and its options: its team, defend and wait permissions (both
 * default true), reachable tiles, hittable and killable targets for normal attacks and for the
 * ultimate, and a summonable reserve.
 */
using System.Collections.Generic;

public class CombatActionNextExecutorVO : CombatActionVO
{
    public int executorId;
    public int teamId;
    public bool canDefense = true;
    public bool canWait = true;
    public List<ICoord> reachableTiles;
    public Dictionary<string, List<CombatHittableTargetsEntryVO>> hittableTargets;
    public Dictionary<string, List<CombatHittableTargetsEntryVO>> ultHittableTargets;
    public List<int> killableTargets;
    public List<int> ultKillableTargets;
    public CombatSummonableReserveVO summonableReserve;

    public CombatActionNextExecutorVO()
    {
    }
}
