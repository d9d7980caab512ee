/// <summary>
/// 点赞的结果：点赞后的战报
/// </summary>
public class LikeReplayVO
{
    public ReplayInfoVO replay { get; set; }
}
