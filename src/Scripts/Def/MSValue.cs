/// <summary>
/// 键值对象
/// </summary>
public class MSValue
{
/// <summary>
/// MSValue的无参数构造函数。
/// </summary>
public MSValue()
{
}

///<summary>编号</summary>
public int id { get; set; }
///<summary>编码</summary>
public string code { get; set; }
///<summary>名称</summary>
public string name { get; set; }
///<summary>描述</summary>
public string description { get; set; }
}
