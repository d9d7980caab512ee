/*
 * One map cell with coordinates, a string key, a blocked flag, at most one living role and a stack
 * of dead roles whose last entry is the top.
 */
using System.Collections.Generic;

public class CombatTile
{
    public int x;
    public int y;
    public string xy;
    public bool blocked;
    public RoleObject role;
    public List<RoleObject> deadRoles;

    public CombatTile()
    {
        deadRoles = new List<RoleObject>();
    }

    /// <summary>
    /// Adds a dead role only when no role with the same roleData.id is already on the stack.
    /// </summary>
    public void AddDieRoleToTile(RoleObject role)
    {
        RoleObject temp = deadRoles.Find((RoleObject dieRole) => {
            return dieRole.roleData.id == role.roleData.id;
        });
        if (temp == null){
            deadRoles.Add(role);
        }
    }

    /// <summary>
    /// Returns the top dead role without removing it, or null when there is none.
    /// </summary>
    public RoleObject GetLastDieRoleInTile()
    {
        if (deadRoles.Count == 0){
            return null;
        }
        RoleObject role = deadRoles[deadRoles.Count - 1];
        return role;
    }

    /// <summary>
    /// Removes and returns the top dead role, or returns null when the stack is empty.
    /// </summary>
    public RoleObject RemoveLastDieRoleInTile()
    {
        if (deadRoles.Count > 0)
        {
            RoleObject role = deadRoles[deadRoles.Count - 1];
            deadRoles.RemoveAt(deadRoles.Count - 1);
            return role;
        }
        return null;
    }

    public void RemoveAllDieRoleInTile()
    {
        deadRoles.Clear();
    }
}
