using System.Collections.Generic;

/// <summary>
/// 天梯对手的显示数据
/// </summary>
public class RaceActorVO
{
    public long id { get; set; }
    public string name { get; set; }
    public int level { get; set; }
    public int score { get; set; }
    public int face { get; set; }
    public int title { get; set; }
    public string headerImage { get; set; }
    public string borderImage { get; set; }
    public string country { get; set; }
    public string serverName { get; set; }
    public string guildName { get; set; }
    public GuildInfoVO guild { get; set; }
    public ChallengerHeadVO headVo { get; set; }

    /// <summary>
    /// 对手的英雄，按英雄Id
    /// </summary>
    public Dictionary<int, RaceMercenaryVO> raceMercenaryVos { get; set; }
}
