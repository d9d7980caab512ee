/// <summary>
/// Outcome of one game: both actors, the winner id, time, level, and the floor before and after.
/// </summary>
public class GameSummaryVO
{
	public GameSummaryVO()
	{
	}

	public string gameId {get; set;}

	public RaceActor attacker { get; set; }

	public RaceActor defender { get; set; }

	public string winnerId {get; set;}

	public long time {get; set;}

	public int level {get; set;}

	public int preFloor {get; set;}

	public int postFloor {get; set;}
}
