/// <summary>
/// A guild join application: id, applicant profile and apply time.
/// </summary>
public class GuildApplication
{
	public GuildApplication()
	{
	}

	public long id { get; set; }

	public GuildActorInfo applicant { get; set; }

	public long applyTime { get; set; }
}
