/// <summary>
/// Red Dot for some type
/// </summary>
/// <param name="type"> Type should defined in HTUtils </param>
/// <param name="action"> Add or Remove </param>

public class RedDotNotificationMessage : Model
{
    /// <summary>
    /// Event name for red dot changes. Listeners must match this exact string.
    /// </summary>
    public const string RED_DOT_CHANGED = "RED_DOT_CHANGED";

    /// <summary>
    /// type and action are fixed at construction, though both remain settable.
    /// </summary>
    public RedDotNotificationMessage(string type, RedDotAction action)
    {
        this.type = type;
        this.action = action;
    }


    public string type { get; set; }
    public RedDotAction action { get; set; }
}
