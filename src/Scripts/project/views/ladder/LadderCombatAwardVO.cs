/// <summary>
/// 天梯战斗胜利奖励（金币和卡牌）的显示数据
/// </summary>
public class LadderCombatAwardVO
{
    /// <summary>
    /// Gold amount and icon of the award.
    /// </summary>
    public long goldAmount { get; set; }
    public string goldIcon { get; set; }
    /// <summary>
    /// Card count of the award, with the card's static data below.
    /// </summary>
    public int cardAMount { get; set; }
    public StaticalCardVO staticalCardVo { get; set; }

    /// <summary>
    /// 今天已经得到胜利奖励的次数
    /// </summary>
    public int dailyWinnerRewardCount { get; set; }
}
