/// <summary>
/// Adds a board position to reserve role setup. The mercenary overrides reset x and y to 0. The two
/// extra builders fill stats through the base conversions and then take the position from their
/// source.
/// </summary>
public class CombatInitRoleVO : CombatInitReserveRoleVO
{

    public int x;
    public int y;

    public CombatInitRoleVO()
    {
    }

    public override CombatInitReserveRoleVO TransformFromActorMercenary(ActorMercenary am)
    {
        base.TransformFromActorMercenary(am);
        x = 0;
        y = 0;
        return this;
    }

    public override CombatInitReserveRoleVO TransformFromMercenary(Mercenary mercenary, MercenaryLevel mercenaryLevel, bool isAttacker)
    {
        base.TransformFromMercenary(mercenary, mercenaryLevel, isAttacker);
        x = 0;
        y = 0;
        return this;
    }

    /// <summary>
    /// The call reaches the override, which zeroes x and y, so the unit's coordinates must be
    /// assigned after it.
    /// </summary>
    public CombatInitRoleVO TransformFromCombatFormUnit(CombatFormUnit unit)
    {
        TransformFromActorMercenary(unit.mercenary);
        x = unit.x;
        y = unit.y;
        return this;
    }

	/// <summary>
	/// TransformFromMonster leaves id unset, so the team member's instanceId supplies it here.
	/// </summary>
	public CombatInitRoleVO TransformFromCombatTeamMember(CombatTeamMember member){
		base.TransformFromMonster(member.monster);
		this.id = member.instanceId;
		x = member.x;
		y = member.y;
		return this;
	}
}
