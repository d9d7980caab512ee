/*
 * Holds the result of collecting membership rewards: the updated dashboard and the guild gifts
 * collected.
 */
using System.Collections.Generic;


public class ActorMembershipRewardCollectResult
{
    public MembershipDashboard dashboard { get; set; }

    public List<ActorMembershipGuildGift> collectedGifts { get; set; }
}
