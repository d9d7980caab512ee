/*
 * Trap sync message mapping string keys to trap coordinates.
 */
using System.Collections.Generic;

public class CombatActionSyncTrapVO : CombatActionVO
{
    public Dictionary<string, ICoord> trapStatus;

    public CombatActionSyncTrapVO()
    {
    }
}
