/// <summary>
/// Reply carrying the opened chest together with an ActorSegPvpDashboard snapshot.
/// </summary>
public class OpenMineChestResult
{
    public ActorChest chest { get; set; }

    public ActorSegPvpDashboard dashboard { get; set; }
}
