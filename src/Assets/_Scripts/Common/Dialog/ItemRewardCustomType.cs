/// <summary>
/// What a reward item shows (DialogModel.itemRewardCustomType).
/// </summary>
public enum ItemRewardCustomType
{
    hero,
    gold,
    diamond,
    exp,
    guildPoint,
    lotteryToken,
    food
}
