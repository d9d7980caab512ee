/// <summary>
/// Membership link: actor profile, guild id, role id and join time.
/// </summary>
public class GuildMember
{
	public GuildMember()
	{
	}

	public GuildActorInfo actor { get; set; }

	public int guildId { get; set; }

	public int roleId { get; set; }

	public long joinTime { get; set; }
}
