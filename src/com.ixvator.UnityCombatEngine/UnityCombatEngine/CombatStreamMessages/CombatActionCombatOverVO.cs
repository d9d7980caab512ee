/// <summary>
/// Combat over message holding a numeric status code.
/// </summary>
public class CombatActionCombatOverVO : CombatActionVO
{

    public int status;

    public CombatActionCombatOverVO()
    {
    }

}
