/*
 * Sync message with role statuses and a flag for syncing all roles.
 */
using System.Collections.Generic;

public class CombatActionSyncVO : CombatActionVO
{
    public bool syncAll;
    public List<CombatRoleStatusVO> roleStatus;

    public CombatActionSyncVO()
    {
    }
}
