/// <summary>
/// Action message with no fields beyond the inherited type and effects.
/// </summary>
public class CombatActionGodVO : CombatActionVO
{
    public CombatActionGodVO()
    {
    }
}
