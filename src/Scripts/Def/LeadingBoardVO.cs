using System;
using System.Collections.Generic;
/// <summary>
/// 游戏内巅峰赛排行榜中的玩家项
/// </summary>
public class LeadingBoardItem : CModel
{
/// <summary>
/// LeadingBoardItem的无参数构造函数。
/// </summary>
public LeadingBoardItem()
{
}

///<summary>排名</summary>
public Int64 rank { get; set; }
///<summary>玩家基本信息</summary>
public RaceActor actor { get; set; }
///<summary>分数</summary>
public double score { get; set; }
}

/// <summary>
/// 巅峰赛的排行榜列表
/// </summary>
public class LeadingBoardVO : CModel
{
/// <summary>
/// LeadingBoardVO的无参数构造函数。
/// </summary>
public LeadingBoardVO()
{
}

///<summary>分组</summary>
public int grade { get; set; }
///<summary>状态</summary>
public int status { get; set; }
///<summary>排行榜前几名</summary>
public List<LeadingBoardItem> topList { get; set; }
///<summary>自己的信息</summary>
public LeadingBoardItem myRank { get; set; }
}
