/// <summary>
/// 天梯战报中的一方队伍
/// </summary>
public class HistoryVo
{
    /// <summary>
    /// Null until set; no actor is made here.
    /// </summary>
    public RaceActor actor { get; set; }
}
