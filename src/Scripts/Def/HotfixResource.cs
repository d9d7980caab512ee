/// <summary>
/// 热更资源
/// </summary>
public class HotfixResource
{
/// <summary>
/// HotfixResource的无参数构造函数。
/// </summary>
public HotfixResource()
{
}

///<summary>资源名</summary>
public string name { get; set; }
///<summary>资源版本号</summary>
public string version { get; set; }
}
