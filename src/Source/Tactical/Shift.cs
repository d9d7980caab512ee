/// <summary>
/// Helpshift FAQ sections opened by UIUtils.ShowHelpShift (0 opens the general help, as the other loading screens do).
/// </summary>
public static class Shift
{
    public const int SDKReributions = 0;
}
