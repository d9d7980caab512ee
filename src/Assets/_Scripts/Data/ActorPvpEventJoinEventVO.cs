/// <summary>
/// Holds the result of joining a PvP event: the player's entry and the combat game.
/// </summary>
public class ActorPvpEventJoinEventVO : Model
{
    public ActorPvpEventVO actorEvent { get; set; }
    
    public PvpCombatGame combatGame { get; set; }
    
}
