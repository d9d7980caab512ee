/// <summary>
/// Holds the task dashboard: status per key, tasks under two int keys, the daily record and the
/// replace count.
/// </summary>
public class ActorTaskDashboard
{
    public IntJsonMap<TimeValueBean> allTaskStatus { get; set; }
    
    public IntJsonMap<IntJsonMap<ActorTask>> tasks { get; set; }

    public ActorDailyTaskRecord dailyTaskRecord { get; set; }
    
    public int dailyTaskReplaceCount { get; set; }
}
