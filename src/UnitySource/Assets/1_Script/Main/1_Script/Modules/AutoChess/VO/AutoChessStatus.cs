/// <summary>
/// The player's place in the auto-chess mode, as the server reports it (AutoChessStatusVO.status).
/// </summary>
public enum AutoChessStatus
{
    /// <summary>
    /// NONE is 0, so it is the default value of this type.
    /// </summary>
    NONE,
    JOIN,
    MATCHING,
    MATCHING_SUCCEED,
    BATTLE,
    CLOSE
}
