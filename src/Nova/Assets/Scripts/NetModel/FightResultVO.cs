/// <summary>
/// Pairs a PVP dashboard snapshot with the finished game's summary.
/// </summary>
public class FightResultVO
{
	public FightResultVO()
	{
	}

	public SegPVPDashBoardVO dashBoard { get; set; }

	public GameSummaryVO gameResult { get; set; }	
}
