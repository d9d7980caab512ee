/// <summary>
/// How a floating combat number or word moves.
/// </summary>
public enum BloodTextAnim
{
    /// <summary>
    /// A value needs a case in BloodText.PlayAnimation, or the text does not move.
    /// </summary>
    NORMAL_FLY,
    UP_FLY,
    STRIKE_FLY,
    UP_FLY_WORD
}
