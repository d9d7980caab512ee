/// <summary>
/// A configuration row for a random card award: code, rarity, amount and weight group code.
/// </summary>
public class RandomCardAward : CModel {
    public string code { get; set; }

    public int rarity { get; set; }

    public int amount { get; set; }

    public string cardWeightGroupCode { get; set; }
}
