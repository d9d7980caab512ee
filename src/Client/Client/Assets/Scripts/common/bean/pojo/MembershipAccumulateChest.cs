/// <summary>
/// Table: membership_accumulate_chest.
/// </summary>
public class MembershipAccumulateChest : CModel
{
    public int accumulateDays { get; set; }
    public string rewardCode { get; set; }

    /// <summary>
    /// Goes from rewardCode to its chest row, then to that chest's resource, on every read.
    /// </summary>
    public Resource ChestResource
    {
        get { return DataHelper.GetChest(rewardCode).resource; }
    }
}
