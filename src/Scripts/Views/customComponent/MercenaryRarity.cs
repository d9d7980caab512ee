/// <summary>
/// Mercenary.rarity, 1 (lowest) to 4 (highest), under the names the screens use.
/// </summary>
public enum MercenaryRarity
{
    COMMON = 1,
    NORMAL = 1,
    GOOD = 2,
    UNCOMMON = 2,
    RARE = 3,
    EXCELLENT = 3,
    EPIC = 4,
    LEGEND = 4,
    LEGENDARY = 4
}
