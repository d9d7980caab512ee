/// <summary>
/// 致命诅咒 ： 伤血计算服务器处理
/// </summary>

public class BuffBadLuck : BuffProcess
{
    public BuffBadLuck()
    {
        // Only sets buffCode. All behaviour comes from BuffProcess unchanged.
        buffCode = "BuffBadLuck";
    }
}
