/*
 * Single donation entry. Clone returns a shallow copy, which duplicates every field because all of
 * them are value types.
 */
using System;

public class ActorGuildDonationRecord : ICloneable
{
	public ActorGuildDonationRecord()
	{
	}

	public long id { get; set; }

	public long actorId { get; set; }

	public long requesterId { get; set; }

	public int amount { get; set; }

	public long donateTime { get; set; }

    public object Clone()
    {
        return base.MemberwiseClone();
    }
}
