/// <summary>
/// Helpshift FAQ sections opened by UIUtils.ShowHelpShift. The loading screen's help opens a section (a number above 0,
/// which needs no player, the player's data being cleared at a logout): 13, the one section the game names.
/// </summary>
public static class Shift
{
    /// <summary>
    /// This is passed to UIUtils.ShowHelpShift and must stay above 0.
    /// </summary>
    public const int SDKReributions = 13;
}
