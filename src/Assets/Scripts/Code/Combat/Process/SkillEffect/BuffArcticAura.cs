/// <summary>
/// 持续预处法术光环
/// </summary>

public class BuffArcticAura : BuffProcess
{
    /// <summary>
    /// Only sets buffCode. The enemy and friend subclasses override it.
    /// </summary>
    public BuffArcticAura()
    {
        buffCode = "BuffArcticAura";
    }
}
