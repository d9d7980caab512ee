/// <summary>
/// Holds the PvP event dashboard: unlock level, combat game and the player's event record.
/// </summary>
public class ActorPvpEventDashboard : Model
{
    public int unlockLevel { get; set; }

    public PvpCombatGame combatGame { get; set; }

    public ActorPvpEventRecordVO record { get; set; }
    
}
