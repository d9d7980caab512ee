/*
 * The actor's guild state: the guild, members and donation requests keyed by 64-bit id, the
 * actor's own donation records, pending applications, former members, the guild chest and the
 * weekly donation request time range.
 */
using UnityEngine;

public class ActorGuild
{
	public ActorGuild()
	{
	}

	public Guild guild { get; set; }

	public Int64JsonMap<ActorGuildRecord> members { get; set; }

	public Int64JsonMap<ActorGuildDonationRequest> donationRequests { get; set; }

	public System.Collections.Generic.List<ActorGuildDonationRecord> myDonationRequest { get; set; }

	public System.Collections.Generic.List<GuildApplication> applications { get; set; }
	
	public Int64JsonMap<ActorInfo> exMembers { get; set; }

	public ActorGuildChestVO guildChest { get; set; }

	public RangeBean weeklyDonationRequestTime { get; set; }
}
