/// <summary>
/// The client-side steps of the auto-chess fight screen, sent to its parts with the "AUTOCHESS_GAME_STATUS" event.
/// </summary>
public enum AutoChessGameStatus
{
    /// <summary>
    /// Each member's number is its position, so inserting one renumbers those after it.
    /// </summary>
    PREPARING,
    DEAL_START,
    RAIDING,
    HANDOFF,
    FIGHTING,
    OPEN_COMBINE_UI,
    CLOSE_COMBINE_UI,
    COMBINEEND,
    OVER
}
