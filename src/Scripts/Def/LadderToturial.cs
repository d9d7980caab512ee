/// <summary>
/// 天梯赛新手引导
/// </summary>
public class LadderToturial : CModel
{
/// <summary>
/// LadderToturial的无参数构造函数。
/// </summary>
public LadderToturial()
{
}

///<summary>编号</summary>
public int sn { get; set; }
///<summary>盘面区域</summary>
public int siteId { get; set; }
///<summary>机器人信息</summary>
public string robotInfo { get; set; }
}
