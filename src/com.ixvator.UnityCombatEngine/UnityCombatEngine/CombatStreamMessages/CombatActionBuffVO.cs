/// <summary>
/// Buff action message holding the acting role's id and the buff as a string.
/// </summary>
public class CombatActionBuffVO : CombatActionVO
{

    public int actorId;
    public string buff;

    public CombatActionBuffVO()
    {
    }

}
