/// <summary>
/// 天启：开启下回合闪避
/// </summary>

public class BuffBlessOfForest : BuffProcess
{
    public BuffBlessOfForest()
    {
        // Sets only buffCode; every other member comes unchanged from BuffProcess.
        buffCode = "BuffBlessOfForest";
    }
}
