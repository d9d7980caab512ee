/// <summary>
/// Trap action message naming the acting role.
/// </summary>
public class CombatActionTrapVO : CombatActionVO
{

    public int actorId;

    public CombatActionTrapVO()
    {
    }

}
