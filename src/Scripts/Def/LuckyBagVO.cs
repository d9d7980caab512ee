using System.Collections.Generic;
/// <summary>
/// 福袋
/// </summary>
public class LuckyBagVO : Model
{
/// <summary>
/// LuckyBagVO的无参数构造函数。
/// </summary>
public LuckyBagVO()
{
}

///<summary>编号</summary>
public int id { get; set; }
///<summary>名称</summary>
public string name { get; set; }
///<summary>说明</summary>
public string description { get; set; }
///<summary>提示</summary>
public string hint { get; set; }
///<summary>优先级</summary>
public int priority { get; set; }
///<summary>结束时间</summary>
public long endTime { get; set; }
///<summary>刷新花费</summary>
public List<MoneyVO> resetCosts { get; set; }
///<summary>当前福袋的奖金</summary>
public IdValue<int, int> prize { get; set; }
///<summary>福袋抽奖组</summary>
public IntJsonMap<LuckyBagGroupVO> groups { get; set; }
///<summary>资源</summary>
public Resource resource { get; set; }
}
