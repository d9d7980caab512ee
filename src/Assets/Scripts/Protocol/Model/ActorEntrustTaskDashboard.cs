/// <summary>
/// Two plain containers: the entrust task dashboard with its worker count and integer-keyed tasks,
/// and each slot's task, timing, status and assigned mercenaries.
/// </summary>
public class ActorEntrustTaskDashboard
{
    public int workers { get; set; }
    public IntJsonMap<ActorEntrustTaskVO> tasks { get; set; }
}

public class ActorEntrustTaskVO
{
    public int slot { get; set; }
    public EntrustTaskVO task { get; set; }

    public int status { get; set; }
    public long createTime { get; set; }
    public long acceptTime { get; set; }
    public IntJsonMap<int> mercenaries { get; set; }
    public bool failure { get; set; }
}
