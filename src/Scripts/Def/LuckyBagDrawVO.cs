/// <summary>
/// 福袋抽奖记录
/// </summary>
public class LuckyBagDrawVO : Model
{
/// <summary>
/// LuckyBagDrawVO的无参数构造函数。
/// </summary>
public LuckyBagDrawVO()
{
}

///<summary>物品佣兵编号</summary>
public int mercenaryId { get; set; }
///<summary>数量</summary>
public int amount { get; set; }
///<summary>抽出时间</summary>
public long drawTime { get; set; }
///<summary>中奖</summary>
public bool hitPrize { get; set; }
}
