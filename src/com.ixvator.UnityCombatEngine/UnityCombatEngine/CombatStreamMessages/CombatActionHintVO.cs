/// <summary>
/// Hint message for a role, holding a reason and a message text.
/// </summary>
public class CombatActionHintVO : CombatActionVO
{
    public int actorId;
    public string reason;
    public string message;

    public CombatActionHintVO()
    {
    }
}
