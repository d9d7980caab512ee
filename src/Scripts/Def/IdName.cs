/// <summary>
/// ID，名称
/// </summary>
public class IdName : CModel
{
/// <summary>
/// IdName的无参数构造函数。
/// </summary>
public IdName()
{
}

///<summary>编号</summary>
public int id { get; set; }
///<summary>名称</summary>
public string name { get; set; }
}
