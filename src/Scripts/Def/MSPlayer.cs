/*
 * Describes one player character from the account service, with server, level, ban flag and
 * timestamps. The face and title properties turn the string image and avatar codes into data
 * objects through Utils.CheckInt and DataHelper lookups on every read. ToString gives "id|name".
 */
using System.Collections.Generic;
///<summary>Player服务</summary>
public class MSPlayer
{
/// <summary>
/// MSPlayer的无参数构造函数。
/// </summary>
public MSPlayer()
{
}

///<summary>角色编号</summary>
public int id { get; set; }
///<summary>等级</summary>
public int level { get; set; }
///<summary>服务器Id</summary>
public int serverId { get; set; }
///<summary>游戏频道</summary>
public MSServer server { get; set; }
///<summary>名称</summary>
public string name { get; set; }
///<summary>图片编号</summary>
public string image { get; set; }
///<summary>称号编号</summary>
public string avatar { get; set; }
///<summary>语言</summary>
public string language { get; set; }
///<summary>是否被封号</summary>
public bool banned { get; set; }
///<summary>扩展属性k-v的集合</summary>
private Dictionary<string, string> property { get; set; }
///<summary>创建时间</summary>
public long createTime { get; set; }
///<summary>最后登录时间</summary>
public long lastLoginTime { get; set; }
///<summary>脸谱</summary>
public Face face { get { return DataHelper.GetFace(Utils.CheckInt(image)); } }
///<summary>称号</summary>
public Title title { get { return DataHelper.GetTitle(Utils.CheckInt(avatar)); } }
/// <summary>
/// 转换为字符串
/// </summary>
/// <returns>转换后字符串</returns>
public override string ToString()
{
// For id 12 and name "Hero", this gives "12|Hero".
return string.Format("{0}|{1}",id,name);
}
}
