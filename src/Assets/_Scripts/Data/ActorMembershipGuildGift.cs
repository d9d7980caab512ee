/*
 * Holds the player's copy of a guild membership gift, with its status and finish time.
 */
using System;


public class ActorMembershipGuildGift
{
    public GuildMembershipGift gift { get; set; }

    public int status { get; set; }

    public Int64 finishTime { get; set; }
}
