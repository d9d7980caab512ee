/// <summary>
/// A plain data record: integer arrays for the cards and for the rewards of the next win and the
/// next loss, plus a status.
/// </summary>
public class ActorEventRandomDeckDataVO
{
    public int[] cards { get; set; }

    public int[] rewardsForNextWin { get; set; }

    public int[] rewardsForNextLose { get; set; }

    public ActorEventRandomDeckStatus status { get; set; }
}
