/// <summary>
/// Holds the player's PvP events by id. CheckAlive returns true if any event has a nonzero
/// ticketStatus or an endTime still after server time. It returns false for a null or empty map.
/// </summary>
public class ActorPvpEventRecordVO : Model
{
	public TwitchTournamentStateVO twitchTournamentState = null;
    
    public IntJsonMap<ActorPvpEventVO> events { get; set; }

    public bool CheckAlive()
    {
        if (events == null)
        {
            return false;
        }

        foreach (var e in events)
        {
            if (e.Value.ticketStatus == 0 && e.Value.endTime <= TimeUtil.ServerMilliseconds) { continue; }
            return true;
        }
        return false;
    }
}
