/// <summary>
/// New round message carrying the round number.
/// </summary>
public class CombatActionNewRoundVO : CombatActionVO
{
    public int round;

    public CombatActionNewRoundVO()
    {
    }
}
