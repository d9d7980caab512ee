/*
 * Wraps a CombatMap and forwards tile queries and updates for living and dead roles to it. InitMap
 * creates the map and must run first, because every other method dereferences map and throws while
 * it is null. attackTeam and defenseTeam are only stored here.
 */
using System.Collections.Generic;

public class CombatEngine
{

    public CombatEngine()
    {
    }

    public CombatInitTeamVO attackTeam { get; set; }
    public CombatInitTeamVO defenseTeam { get; set; }

    public CombatMap map { get; set; }


    public void InitMap(CombatInitMapVO mapVO)
    {
        map = new CombatMap();
        map.InitMap(mapVO);
    }

    public void SyncRoleOnTile(RoleObject role)
    {
        map.SyncRoleOnTile(role);
    }

    public void RemoveRoleOnTile(int x, int y, RoleObject role)
    {
        map.RemoveRoleOnTile(x, y, role);
    }
    public void RemoveDieRoleOnTile(int x, int y, RoleObject role)
    {
        map.RemoveDieRoleOnTile(x, y, role);
    }
    public RoleObject GetRoleOnTile(int x, int y)
    {
        return map.GetRoleOnTile(x, y);
    }

    public void AddDieRole(RoleObject role)
    {
        // Roles whose needDie is false are never recorded as dead on the map.
        if (role.needDie)
        {
            map.AddDieRole(role);
        }
    }

    public void RemoveDieRole(RoleObject role)
    {
        map.RemoveDieRole(role);
    }

    public RoleObject GetTopDeadRoleByXY(int x, int y)
    {
        return map.GetTopDeadRoleByXY(x, y);
    }

	public List<ICoord> GetTilesWithAliveRole(){
		return map.GetTilesWithAliveRole();
	}

}
