/// <summary>
/// isShow is stored state. Nothing here evaluates condition to set it.
/// </summary>
public class LoadingTip : CModel
{
/// <summary>
/// LoadingTip的无参数构造函数。
/// </summary>
public LoadingTip()
{
}

///<summary>condition</summary>
public string condition { get; set; }
///<summary>编号</summary>
public int sn { get; set; }
///<summary>说明</summary>
public string tip { get; set; }
///<summary>权重</summary>
public int weight { get; set; }
///<summary>是否条件满足</summary>
public bool isShow { get; set; }
}
