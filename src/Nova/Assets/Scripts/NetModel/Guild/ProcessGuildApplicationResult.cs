/// <summary>
/// Outcome of handling an application: a result code and the updated record.
/// </summary>
public class ProcessGuildApplicationResult
{
	public ProcessGuildApplicationResult()
	{
	}

	public int resultCode { get; set; }

	public ActorGuildRecord record { get; set; }
}
