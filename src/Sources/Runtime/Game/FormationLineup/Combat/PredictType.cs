/// <summary>
/// How the player asked for a combat prediction: a click, a long press, or a 3D touch.
/// </summary>
public enum PredictType
{
    /// <summary>
    /// Declaration order gives the values 0, 1 and 2, so reordering changes them.
    /// </summary>
    CLICK,
    LONGCLICK,
    TOUCH_3D
}
