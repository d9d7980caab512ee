/// <summary>
/// 天梯奖励佣兵
/// </summary>
public class LadderGradeMercenaryReward : CModel
{
/// <summary>
/// LadderGradeMercenaryReward的无参数构造函数。
/// </summary>
public LadderGradeMercenaryReward()
{
}

///<summary>阶位编号</summary>
public int grade { get; set; }
///<summary>稀有度</summary>
public int rarity { get; set; }
///<summary>数量</summary>
public int amount { get; set; }
}
