/// <summary>
/// 弹道： 弹道生效概率为30%
/// </summary>

public class BuffBallistic : BuffProcess
{
    public BuffBallistic()
    {
        // Only sets buffCode. All behaviour comes from BuffProcess unchanged.
        buffCode = "BuffBallistic";
    }
}
