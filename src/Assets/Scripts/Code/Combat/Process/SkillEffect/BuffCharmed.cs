/// <summary>
/// 心跳
/// </summary>

public class BuffCharmed : BuffProcess
{
    public BuffCharmed()
    {
        // Only sets buffCode. All behaviour comes from BuffProcess unchanged.
        buffCode = "BuffCharmed";
    }
}
