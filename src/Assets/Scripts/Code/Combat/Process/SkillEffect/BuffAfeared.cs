/// <summary>
/// 畏惧
/// </summary>

public class BuffAfeared : BuffProcess
{
    /// <summary>
    /// Only sets buffCode. All behaviour comes from BuffProcess unchanged.
    /// </summary>
    public BuffAfeared()
    {
        buffCode = "BuffAfeared";
    }
}
