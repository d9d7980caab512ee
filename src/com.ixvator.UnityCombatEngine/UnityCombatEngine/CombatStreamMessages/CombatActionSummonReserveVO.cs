/// <summary>
/// Reserve summon message that identifies the team.
/// </summary>
public class CombatActionSummonReserveVO : CombatActionVO
{
    public int teamId;

    public CombatActionSummonReserveVO(){
    }
}
