/// <summary>
/// user服务
/// </summary>
public class MSGameUser
{
/// <summary>
/// MSGameUser的无参数构造函数。
/// </summary>
public MSGameUser()
{
}

///<summary>编号</summary>
public int id { get; set; }
///<summary>来源ID</summary>
public int sourceId { get { return guest ? 1 : (int)GameConfig.Channel.source; } }
///<summary>是否是guest账号</summary>
public bool guest { get; set; }
///<summary>用户Id</summary>
public string userId { get; set; }
///<summary>名称</summary>
public string name { get; set; }
///<summary>游戏语言</summary>
public string language { get; set; }
///<summary>会话ID</summary>
public string sessionId { get; set; }
///<summary>来源的凭证</summary>
public string sourceToken { get; set; }
///<summary>频道</summary>
public string channel { get; set; }
///<summary>支付频道</summary>
public string paymentChannel { get; set; }
///<summary>创建时间</summary>
public long createTime { get; set; }
///<summary>最后登录地点的IP</summary>
public string lastLoginIp { get; set; }
///<summary>最后登录地点的地域，例如CN北京</summary>
public string lastLoginRegion { get; set; }
///<summary>最后登录时间</summary>
public long lastLoginTime { get; set; }
///<summary>是否被封号</summary>
public bool banned { get; set; }
}
