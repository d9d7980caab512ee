/// <summary>
/// Clean-up action message with no fields beyond the inherited type and effects.
/// </summary>
public class CombatActionCleanUpVO : CombatActionVO
{

    public CombatActionCleanUpVO()
    {
    }

}
