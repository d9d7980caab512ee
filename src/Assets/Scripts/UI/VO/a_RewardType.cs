/// <summary>
/// The targetType of a raid reward (an Acquisition): its numbers are the server's.
/// </summary>
public enum a_RewardType
{
    mercenary = 1,
    exp = 2,
    gold = 4
}
