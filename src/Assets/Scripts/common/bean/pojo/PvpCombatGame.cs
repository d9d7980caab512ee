/// <summary>
/// Couples a game bean with its accompanying MD5DataBean payload.
/// </summary>
public class PvpCombatGame
{
    public PvpGameBean game { get; set; }

    public MD5DataBean data { get; set; }
}
