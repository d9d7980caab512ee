/// <summary>
/// Whether a red dot is shown or hidden (RedDotNotificationMessage.action).
/// </summary>
public enum RedDotAction
{
    /// <summary>
    /// Remind is 0, so a field of this type that is never set means Remind.
    /// </summary>
    Remind,
    Hide
}
