/// <summary>
/// Wait action message naming the waiting role.
/// </summary>
public class CombatActionWaitVO : CombatActionVO
{
    public int actorId;

    public CombatActionWaitVO()
    {
    }
}
