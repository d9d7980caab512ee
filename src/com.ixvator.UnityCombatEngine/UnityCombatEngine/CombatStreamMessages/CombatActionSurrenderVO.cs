/// <summary>
/// Surrender message naming the executor.
/// </summary>
public class CombatActionSurrenderVO : CombatActionVO
{

    public int executorId;

    public CombatActionSurrenderVO()
    {
    }

}
