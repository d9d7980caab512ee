/// <summary>
/// Timeout message holding the executor's id.
/// </summary>
public class CombatActionTimeoutVO : CombatActionVO
{

    public int executorId;

    public CombatActionTimeoutVO()
    {
    }

}
