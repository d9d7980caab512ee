/*
 * Describes a role able to act: its id, whether it may defend (default true), the tiles it can
 * reach and its hittable targets grouped under string keys.
 */
using System.Collections.Generic;

public class CombatActiveRoleVO
{
    public int id;
    public bool canDefense = true;
    public ICoord[] reachableTiles;
    public Dictionary<string, CombatHittableTargetsEntryVO[]> hittableTargets;

    public CombatActiveRoleVO()
    {
    }
}
