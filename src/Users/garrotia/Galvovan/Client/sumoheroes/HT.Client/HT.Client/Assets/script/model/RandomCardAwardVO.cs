/// <summary>
/// A random card award's rarity, amount and mercenary id.
/// </summary>
public class RandomCardAwardVO : Model
{
    public int rarity { get; set; }
    public int amount { get; set; }
    public int mercenaryId { get; set; }
}
