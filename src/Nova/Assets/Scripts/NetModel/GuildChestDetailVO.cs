/// <summary>
/// Guild chests and the actor's own chest records, each keyed by 64-bit id.
/// </summary>
public class GuildChestDetailVO : Model
{
	public GuildChestDetailVO()
	{
	}

	public Int64JsonMap<GuildChestRecordVO> guildChests { get; set; }

	public Int64JsonMap<ActorGuildChestVO> actorGuildChests { get; set; }
}
