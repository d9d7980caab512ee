/*
 * Plain container grouping a membership, its guild gifts, a point count and membership timing.
 */
using System.Collections.Generic;

public class MembershipDashboard
{
    public ActorMembership membership { get; set; }
    public List<ActorMembershipGuildGift> gifts { get; set; }
    public int points { get; set; }

    public ActorTimeAttribute membershipTime { get; set; }
}
