using System;
/// <summary>
/// 游戏频道
/// </summary>
public class MSServer
{
/// <summary>
/// MSServer的无参数构造函数。
/// </summary>
public MSServer()
{
}

///<summary>Id</summary>
public int id { get; set; }
///<summary>编码</summary>
public string code { get; set; }
///<summary>名称</summary>
public string name { get; set; }
///<summary>Url</summary>
public string url { get; set; }
///<summary>语言</summary>
public string language { get; set; }
///<summary>区域</summary>
public string region { get; set; }
///<summary>状态</summary>
public int status { get; set; }
///<summary>推荐度</summary>
public int recommend { get; set; }
///<summary>来源</summary>
public MSValue source { get; set; }
///<summary>游戏</summary>
public MSValue game { get; set; }
/// <summary>
/// 转换为字符串
/// </summary>
/// <returns>转换后字符串</returns>
public override string ToString()
{
// The format is id|name. For example, id 3 with name "abc" gives "3|abc".
return string.Format("{0}|{1}",id,name);
}
/// <summary>
/// 克隆
/// </summary>
/// <returns>克隆的对象</returns>
public Object Clone()
{
// This is a shallow copy: the source and game objects are shared with the clone.
return this.MemberwiseClone();
}
}
