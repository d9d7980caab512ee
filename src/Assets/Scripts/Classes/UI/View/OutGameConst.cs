/// <summary>
/// Numbers of the chest cards outside battle.
/// </summary>
public static class OutGameConst
{
    /// <summary>
    /// ChestCardVO.cardType.
    /// </summary>
    public enum CardType
    {
        HERO = 1,
        MONEY = 4
    }

    /// <summary>
    /// Mercenary.rarity.
    /// </summary>
    public enum HeroRarityCategory
    {
        LEGEND = 4
    }
}
