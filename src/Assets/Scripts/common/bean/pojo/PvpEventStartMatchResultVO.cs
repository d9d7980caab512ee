/// <summary>
/// Start-match reply holding the match, the site id and combat game.
/// </summary>
public class PvpEventStartMatchResultVO : Model
{
    public PvpEventMatchVO match { get; set; }

    public int siteId { get; set; }

    public PvpCombatGame combatGame { get; set; }
}
