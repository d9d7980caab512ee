/// <summary>
/// Intro Def
/// </summary>
public class Intro : CModel
{
/// <summary>
/// Intro的无参数构造函数。
/// </summary>
public Intro()
{
}

///<summary>编号</summary>
public int id { get; set; }
///<summary>标题</summary>
public string title { get; set; }
///<summary>图像</summary>
public string image { get; set; }
///<summary>文本</summary>
public string text { get; set; }
///<summary>背景透明度</summary>
public float backgroundAlpha { get; set; }
}
