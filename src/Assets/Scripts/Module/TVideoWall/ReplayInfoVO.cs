/// <summary>
/// 电视墙上的一个战报
/// </summary>
public class ReplayInfoVO
{
    /// <summary>
    /// 战斗Id
    /// </summary>
    public long id { get; set; }

    /// <summary>
    /// 点赞数
    /// </summary>
    public int likes { get; set; }

    /// <summary>
    /// 自己是否已经点赞
    /// </summary>
    public bool liked { get; set; }

    /// <summary>
    /// 自己是否已经看过
    /// </summary>
    public bool replayed { get; set; }

    /// <summary>
    /// 上传时间
    /// </summary>
    public long uploadTime { get; set; }

    /// <summary>
    /// 进攻方队伍
    /// </summary>
    public HistoryVo attackerTeam { get; set; }

    /// <summary>
    /// 防守方队伍
    /// </summary>
    public HistoryVo defenderTeam { get; set; }
}
