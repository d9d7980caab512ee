/*
 * Holds the player's subscription: ids, active and expiry times, and free-trial and
 * expire-override flags.
 */
using System;


public class ActorSubscription
{
	
	public int iapId { get; set; }
	
	public string subscriptionId { get; set; }
	
	public long activeTime { get; set; }
	
	public long expireTime { get; set; }
	
	public Boolean freeTrial { get; set; }
	
	public Boolean expireOverride { get; set; }
}
