/// <summary>
/// How a role's HP and AP bars show: hidden, shown, shown and following the role; the forced states win over the others.
/// </summary>
public enum HpApProgressState
{
    /// <summary>
    /// Order fixes the values from 0 to 4, with the forced states at 3 and 4.
    /// </summary>
    INVISIBLE,
    VISIBLE,
    VISIBLE_AND_FOLLOW,
    FORCE_INVISIBLE,
    FORCE_VISIBLE
}
