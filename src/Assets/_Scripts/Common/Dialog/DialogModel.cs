/// <summary>
/// Plain data record that pairs an ItemRewardCustomType with an amount and a mercenaryId.
/// </summary>
public class ItemRewardCustomVo
{
    public ItemRewardCustomType itemRewardCustomType;
    public int amount;
    public int mercenaryId;
}
