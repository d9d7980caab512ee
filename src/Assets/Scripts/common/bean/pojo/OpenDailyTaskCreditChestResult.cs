/// <summary>
/// Reply pairing the updated daily task record with the opened chest.
/// </summary>
public class OpenDailyTaskCreditChestResult
{
	public ActorDailyTaskRecord dailyRecord { get; set; }

	public ActorChest chest { get; set; }
}
