//用来判断排位是否进行回合计时
public class LadderTime
{
    public LadderTime() { }
    public bool isStart { get; set; }
    public bool isSelfRound { get; set; }
    /// <summary>
    /// Think-time values are longs with no unit fixed here; this class only stores them.
    /// </summary>
    public long thinkTime { get; set; }
    public long selfTotalThinkTime { get; set; }
    public long otherTotalThinkTime { get; set; }
}
