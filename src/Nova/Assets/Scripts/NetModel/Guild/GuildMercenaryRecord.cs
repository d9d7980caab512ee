/*
 * Declares ActorGuildMercenaryRecord: a mercenary id, an amount and a note under a record id.
 */
using FullSerializer;

public class ActorGuildMercenaryRecord
{
	public ActorGuildMercenaryRecord()
	{
	}

	public long id { get; set; }

	public int mercenaryId { get; set; }

	public int amount { get; set; }

	public string note { get; set; }
}
