/*
 * Synced actor info extended with a score and a string-to-string heroes map.
 */
using System.Collections.Generic;

public class GuildActor : SyncActorInfo
{
	public GuildActor()
	{
	}

	public double score { get; set; }

	public Dictionary<string, string> heroes { get; set; }
}
