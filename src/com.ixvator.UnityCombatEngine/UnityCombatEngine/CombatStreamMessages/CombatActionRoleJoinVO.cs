/// <summary>
/// Role join message carrying the joining role's data.
/// </summary>
public class CombatActionRoleJoinVO : CombatActionVO
{
    public CombatRoleVO role;

    public CombatActionRoleJoinVO()
    {
    }
}
