using System.Collections.Generic;
/// <summary>
/// 抽奖数据
/// </summary>
public class LotteryVO : Model
{
/// <summary>
/// LotteryVO的无参数构造函数。
/// </summary>
public LotteryVO()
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
///<summary>格数</summary>
public int size { get; set; }
///<summary>结束时间</summary>
public long endTime { get; set; }
///<summary>刷新花费</summary>
public List<MoneyVO> resetCosts { get; set; }
/// <summary>
/// A single cost, unlike resetCosts, which holds a list.
/// </summary>
public MoneyVO drawCost { get; set; }
///<summary>资源编号</summary>
public string resourceCode { get; set; }
///<summary>资源</summary>
public Resource resource { get; set; }
}
