/// <summary>
/// How a summoned trap reaches its cell; 0 (no name) is appearing in place.
/// </summary>
public enum TrapSummon
{
    /// <summary>
    /// Numbers above 1 still cast to TrapSummon, but they have no name.
    /// </summary>
    JUMP = 1
}
