using System;
/// <summary>
/// 公会资格赠送
/// </summary>
public class GuildMembershipGift
{
/// <summary>
/// GuildMembershipGift的无参数构造函数。
/// </summary>
public GuildMembershipGift()
{
}

///<summary>编号</summary>
public Int64 id { get; set; }
///<summary>赠送者</summary>
public ActorInfo sender { get; set; }
///<summary>被赠送的资格</summary>
public int membershipId { get; set; }
///<summary>点数</summary>
public int points { get; set; }
///<summary>更新时间</summary>
public Int64 createTime { get; set; }
}
