/// <summary>
/// Tag action message holding the actor id and the tag id.
/// </summary>
public class CombatActionTagVO : CombatActionVO
{
    public int actorId;
    public int tagId;

    public CombatActionTagVO()
    {
    }
}
