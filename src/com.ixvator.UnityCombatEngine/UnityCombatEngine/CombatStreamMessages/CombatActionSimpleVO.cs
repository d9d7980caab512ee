/// <summary>
/// Simple action message that can carry a trap.
/// </summary>
public class CombatActionSimpleVO : CombatActionVO
{
    public CombatTrapVO trap;

    public CombatActionSimpleVO()
    {
    }
}
