/// <summary>
/// 匹配成功后BAN卡阶段的数据
/// </summary>
public class MatchedVO
{
    /// <summary>
    /// 对手
    /// </summary>
    public RaceActorVO raceActorVo { get; set; }

    /// <summary>
    /// BAN卡倒计时（秒）
    /// </summary>
    public int countdown { get; set; }

    /// <summary>
    /// 可以禁用的英雄数
    /// </summary>
    public int disableAmount { get; set; }
}
