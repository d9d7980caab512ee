/// <summary>
/// Bundles mine, membership and arena dashboard data plus mine combat histories in one object.
/// </summary>
public class PostInitialDataVO
{
    public ActorSegPvpDashboard mineDashboard { get; set; }

    public ActorSegPvpCombatHistoriesVO mineCombatHistories { get; set; }

    public MembershipDashboard membership { get; set; }

    public ActorArenaDashboard arenaDashboard { get; set; }
}
