/// <summary>
/// One dialogue line: speaker side, icon, text, the id of the following line and a background
/// alpha.
/// </summary>
public class Talk : CModel
{
	public Talk() {}
	public int id { get; set; }
	public bool isLeft { get; set; }
	public string icon { get; set; }
	public string text { get; set; }
	public int next { get; set; }
	public float backgroundAlpha { get; set; }
}
