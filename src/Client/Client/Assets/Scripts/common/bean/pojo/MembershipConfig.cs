/// <summary>
/// Table: membership_config.
/// </summary>
public class MembershipConfig : CModel
{
    /// <summary>
    /// One settings row for the membership identified by membershipId. Rewards stay as raw strings
    /// and the rest as ints, with nothing parsed or checked here.
    /// </summary>
    public int membershipId { get; set; }
    public string dailyReward { get; set; }
    public string weeklyReward { get; set; }
    public int weekday { get; set; }
    public int endlessRaid { get; set; }
    public int guildDonation { get; set; }
    public int rumbleTower { get; set; }
    public int entrustTaskWorker { get; set; }
    public int segpvpFreeChance { get; set; }
    public int pvpEventFreeChance { get; set; }
    public int donateNumberCode { get; set; }
    public int includes { get; set; }
    public int goldTask { get; set; }
    public int guildBossFreeChance { get; set; }
}
