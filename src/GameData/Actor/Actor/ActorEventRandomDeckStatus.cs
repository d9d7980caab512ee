/// <summary>
/// The state of a random-deck event (ActorEventRandomDeckDataVO.status), by name as the server sends it.
/// </summary>
public enum ActorEventRandomDeckStatus
{
    WAITING_FOR_PICK_WIN_REWARDS,
    WAITING_FOR_PICK_LOSE_REWARDS
}
