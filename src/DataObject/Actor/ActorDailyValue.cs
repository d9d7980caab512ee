/// <summary>
/// Per-actor daily purchase and replacement counters, one integer each.
/// </summary>
public class ActorDailyValue
{
	//疲劳值购买次数
	public int fitnessPurchaseCount { get; set; }
    //竞技场挑战卷购买次数
    public int arenaTicketPurchaseCount { get; set; }
     // 每日任务替换次数
    public int dailyTaskReplaceCount { get; set; }
}
