/// <summary>
/// Holds an arena challenge result: combat, updated dashboard, ranking bonus, rival and challenger,
/// and formation.
/// </summary>
public class ArenaChallengeResult : Model
{
	public Combat combat { get; set; }
			
	public ActorArenaDashboard dashboard { get; set; }
			
	public int rankingBonus { get; set; }
	
	public RivalVO rivaler { get; set; }
		
    public RivalVO challenger { get; set; }
		
	public FormationVO formationVo { get; set; }
}
