/// <summary>
/// Holds a random award group attached to a player task.
/// </summary>
public class ActorTaskAward
{
    public AwardGroupVO awards { get; set; }
}
