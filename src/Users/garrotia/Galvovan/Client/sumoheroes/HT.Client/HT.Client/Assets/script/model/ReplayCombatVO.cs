/// <summary>
/// Bundles both rivals, the combat report and game info for a replay.
/// </summary>
public class ReplayCombatVO
{
    public RivalVO attacker;
    public RivalVO defender;
    public CombatReportVO reportVo;
    public bool fromChat;
    public long gameId;
    public int gameType;
}
