/// <summary>
/// Id，值
/// </summary>
public class IdValue<I, V>
{
/// <summary>
/// IdValue的无参数构造函数。
/// </summary>
public IdValue()
{
}

///<summary>编号</summary>
public I id { get; set; }
///<summary>名称</summary>
public V value { get; set; }
}

///<summary>时间+参照变化</summary>
public class TimeValueBean : IdValue<int, int>
{
/// <summary>
/// TimeValueBean的无参数构造函数。
/// </summary>
public TimeValueBean()
{
}

///<summary>时间</summary>
public long time { get; set; }
}
