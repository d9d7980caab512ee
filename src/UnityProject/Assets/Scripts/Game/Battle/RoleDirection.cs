/// <summary>
/// The way a role or trap faces on the board (CombatRoleData.direction and CombatTrapVO.direction from the combat script).
/// </summary>
public enum RoleDirection
{
    /// <summary>
    /// ROLE_DIRECTION_DEFAULT is 0, the value a new field of this type holds.
    /// </summary>
    ROLE_DIRECTION_DEFAULT,
    ROLE_DIRECTION_LEFT,
    ROLE_DIRECTION_RIGHT
}
