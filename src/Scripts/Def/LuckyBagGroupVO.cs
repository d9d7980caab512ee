/// <summary>
/// 福袋组
/// </summary>
public class LuckyBagGroupVO : Model
{
/// <summary>
/// LuckyBagGroupVO的无参数构造函数。
/// </summary>
public LuckyBagGroupVO()
{
}

///<summary>抽奖SN</summary>
public int sn { get; set; }
///<summary>价格</summary>
public MoneyVO price { get; set; }
///<summary>中奖概率</summary>
public int prizeChance { get; set; }
}
