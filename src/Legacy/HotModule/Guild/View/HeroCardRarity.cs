/// <summary>
/// HeroCardVO.rarity (1 to 4), in the order of the HERO_LEVEL_0 to HERO_LEVEL_3 text styles.
/// </summary>
public enum HeroCardRarity : byte
{
    NORMAL = 1,
    GOLD = 2,
    PRIMARY = 3,
    MIDDLE = 4
}
