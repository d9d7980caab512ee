/// <summary>
/// Base of the action messages here, adding a numeric type to the inherited effects list.
/// </summary>
public class CombatActionVO : CombatEffectListVO
{
    public int type;

    public CombatActionVO()
    {
    }
}
