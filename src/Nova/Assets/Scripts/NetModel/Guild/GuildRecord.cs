/*
 * Declares ActorGuildRecord, the actor's per-guild state: daily, weekly and total donation
 * counters with reset times, membership and guild info, points, join and leave times with the
 * leave cooldown, a loyalty coefficient, and per-rarity donation request counts keyed by int.
 */
using UnityEngine;

public class ActorGuildRecord
{
	public ActorGuildRecord()
	{

	}

	public long actorId { get; set; }

	public int dailyDonation { get; set; }

	public int weeklyDonation { get; set; }

	public int weeklyRequest { get; set; }

	public int totalDonation { get; set; }

	public long lastDonationTime { get; set; }

	public long nextDonationRequestTime { get; set; }

	public GuildMember member { get; set; }

	public GuildInfoVO guild { get; set; }

	public int points { get; set; }

	public IntJsonMap<TimeValueBean> donationRequestRarityCount { get; set; }

	public long dailyDonationResetTime { get; set; }

	public long lastJoinTime { get; set; }

	public long lastLeaveCdUpdateTime { get; set; }

	public long leaveCdTime { get; set; }

	public long lastLeaveTime { get; set; }
	//捐赠奖励系数
	public int loyaltyCoefficient { get; set; }

	private ActorGuildExpeditionRecord expeditionRecord;
}
