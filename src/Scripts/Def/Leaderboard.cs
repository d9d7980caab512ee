/// <summary>
/// 排行排名
/// </summary>
public class Leaderboard : SocialData
{
/// <summary>
/// Leaderboard的无参数构造函数。
/// </summary>
public Leaderboard()
{
}

///<summary>评语</summary>
public string evaluate { get; set; }
}
