/// <summary>
/// Defense action message naming the role that defends.
/// </summary>
public class CombatActionDefenseVO : CombatActionVO
{
    public int actorId;

    public CombatActionDefenseVO()
    {
    }
}
