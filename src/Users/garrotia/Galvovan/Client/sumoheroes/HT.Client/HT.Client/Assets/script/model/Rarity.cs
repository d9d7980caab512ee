/// <summary>
/// Config row pairing a rarity value with its name.
/// </summary>
public class Rarity : CModel
{
    public int rarity { get; set; }
    public string name { get; set; }
}
