/// <summary>
/// Trap join message carrying the trap data.
/// </summary>
public class CombatActionTrapJoinVO : CombatActionVO
{
    public CombatTrapVO trap;

    public CombatActionTrapJoinVO()
    {
    }
}
