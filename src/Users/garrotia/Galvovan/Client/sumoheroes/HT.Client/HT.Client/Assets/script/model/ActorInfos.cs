/// <summary>
/// 回放分享的双方信息
/// </summary>
public class ActorInfos
{
    /// <summary>
    /// Both sides' infos stay null until set, as nothing initialises them.
    /// </summary>
    public ActorInfoVO actorInfoAttacker { get; set; }
    public ActorInfoVO actorInfoDefender { get; set; }
}
