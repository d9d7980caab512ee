/// <summary>
/// The game modes the combat settings view is opened for.
/// </summary>
public enum GameTypeEnum
{
    /// <summary>
    /// The only member, and 0, the default of any field of this type.
    /// </summary>
    GAME_TYPE_AUTO_CHESS
}
