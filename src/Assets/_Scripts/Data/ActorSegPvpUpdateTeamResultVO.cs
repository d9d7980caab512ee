/// <summary>
/// Holds the result of a team update: the player's state and chest.
/// </summary>
public class ActorSegPvpUpdateTeamResultVO
{
    public ActorSegPvpStateVO actorState { get; set; }
    
    public ActorChest chest { get; set; }
}
