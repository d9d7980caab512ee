/// <summary>
/// The reward kinds of a reward config, by name (the rewardType strings "award" and "random_card").
/// </summary>
public enum RewardType
{
    award,
    random_card
}
