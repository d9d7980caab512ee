/// <summary>
/// Hightend条件
/// </summary>
public class HTCondition:CModel
{
/// <summary>
/// HTCondition的无参数构造函数。
/// </summary>
public HTCondition()
{
}

///<summary>编号</summary>
public string code { get; set; }
///<summary>检查代码</summary>
public string check { get; set; }
///<summary>描述</summary>
public string description { get; set; }
/// <summary>
/// 检查
/// </summary>
/// <param name="data">数据</param>
/// <returns></returns>
public virtual bool Check(object data = null)
{
// The result depends only on the check expression. data is passed through as given and may be
// null.
return CheckerFactory.Check(check, data);
}
}
