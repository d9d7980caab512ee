/// <summary>
/// Config row mapping a resource code to its icon, portrait, animation, script, image and movieclip
/// asset names.
/// </summary>
public class Resource : CModel
{
    public string code { get; set; }
    public string icon { get; set; }
    public string tinyIcon { get; set; }
    public string portrait { get; set; }
    public string animation { get; set; }
    public string script { get; set; }
    public string image { get; set; }
    public string movieclip { get; set; }
}
