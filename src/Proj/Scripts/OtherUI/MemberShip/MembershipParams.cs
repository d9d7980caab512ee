/// <summary>
/// A membership level, or the membership benefit a screen asks about (GameUtil.CheckMemberShip, SubscriptionView).
/// </summary>
public enum MembershipParams
{
    NONE,
    LOW,
    ADVANCE,
    SUPER_ADVANCE,
    GUILD_DONATION,
    ENDLESS_RAID,
    RUMBLE_TOWER,
    PVP,
    SEGPVP_FREE_CHANCE,
    ENTRUST_TASK_WORKER
}
