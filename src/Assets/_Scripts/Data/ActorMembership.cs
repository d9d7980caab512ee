/*
 * Holds the player's membership state: the subscription, the next daily and guild-reward times,
 * weekly claim times per string key, the count of accumulated award days received, and a sync
 * flag.
 */
using System;
using System.Collections.Generic;




[Serializable]
public class ActorMembership : Model
{
	
	public ActorSubscription subscription { get; set; }
	
	public long nextDailyClaimTime { get; set; }
	
	public long nextGuildRewardSentTime { get; set; }
	
	public Dictionary<string, long> nextWeeklyClaimTimes { get; set; }

	public int receivedAccumulateAwardDays { get; set; }

	public bool isSynced { get; set; }
}
