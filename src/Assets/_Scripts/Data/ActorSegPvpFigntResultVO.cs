/// <summary>
/// Holds a fight result: the combat, updated dashboard, game summary and result code.
/// </summary>
public class ActorSegPvpFigntResultVO
{
    public Combat combat { get; set; }

    public ActorSegPvpDashboard dashboard { get; set; }
    
    public SegPvpGameSummaryVO game;

    public int code { get; set; }
}
