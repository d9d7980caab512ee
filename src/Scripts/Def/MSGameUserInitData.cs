using System.Collections.Generic;
///<summary>账户预处理</summary>
public class MSGameUserInitData
{
/// <summary>
/// MSGameUserInitData的无参数构造函数。
/// </summary>
public MSGameUserInitData()
{
}

///<summary>游戏Id</summary>
public int gameId { get; set; }
///<summary>最后登陆的角色编号</summary>
public long lastPlayerId { get; set; }
///<summary>账号</summary>
public MSGameUser gameUser { get; set; }
///<summary>角色列表</summary>
public List<MSPlayer> players { get; set; }
///<summary>是新角色</summary>
public bool newPlayer { get; set; }
/// <summary>
/// 根据上次登录玩家编号获取玩家
/// </summary>
/// <returns>玩家</returns>
public MSPlayer GetLastPlayer()
{
// Returns null when players is null or no player has lastPlayerId.
return players==null?null:players.Find(p=>p.id==lastPlayerId);
}
/// <summary>
/// 添加玩家
/// </summary>
/// <param name="player">玩家</param>
public void AddPlayer(MSPlayer player)
{
// The list is created on the first add if none exists.
players = players ?? new List<MSPlayer>();
players.Add(player);
}
}
