/// <summary>
/// Pairs a ladder match result with its site id and combat game.
/// </summary>
public class PvpLadderMatchResult
{
    public PvpMatchResultVO match { get; set; }
    public int siteId { get; set; }
    public PvpCombatGame combatGame { get; set; }
}
