/// <summary>
/// Result of cancelling a trial, carrying the updated chapter state.
/// </summary>
[JsonFx.Json.JsonOptIn]
public class TrialCancelResult
{
	public TrialCancelResult() {}

	public ActorTrialChapterVO chapter {
		get;
		set;
	}
}
