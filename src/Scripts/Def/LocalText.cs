/// <summary>
/// 本地化文本
/// </summary>
public class LocalText : CModel
{
/// <summary>
/// LocalText的无参数构造函数。
/// </summary>
public LocalText()
{
}

///<summary>键值</summary>
public string key { get; set; }
///<summary>文本</summary>
public string text { get; set; }
/// <summary>
/// 克隆
/// </summary>
/// <returns></returns>
public LocalText Clone()
{
// This is a field-by-field copy. Strings are immutable, so the copy does not change with the
// original.
LocalText localtext = new LocalText();
localtext.key = this.key;
localtext.text = this.text;
return localtext;
}
}
