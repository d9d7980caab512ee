/// <summary>
/// Where a tip is placed beside its trigger: above or below (VERTICAL), left or right (HORIZONTAL).
/// </summary>
public enum TipsDirection
{
    VERTICAL,
    HORIZONTAL
}
