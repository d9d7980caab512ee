/// <summary>
/// 束缚Buff，冷卡时间需要动画播放支持
/// </summary>

public class BuffChained : BuffProcess
{
    public BuffChained()
    {
        // Sets only buffCode; every other member comes unchanged from BuffProcess.
        buffCode = "BuffChained";
    }
}
