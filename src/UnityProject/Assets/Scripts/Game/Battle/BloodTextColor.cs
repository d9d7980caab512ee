/// <summary>
/// The colour of a floating combat number or word.
/// </summary>
public enum BloodTextColor
{
    /// <summary>
    /// A value with no case in SetTextColor keeps the label's current colour.
    /// </summary>
    RED,
    WHITE,
    GREEN,
    BLUE,
    YELLOW_ENGRY,
    YELLOW_STRIKE
}
