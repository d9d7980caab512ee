/// <summary>
/// Match result extended with an ActorPvpEventVO event record.
/// </summary>
public class PvpEventMatchVO : PvpMatchResultVO
{
    public ActorPvpEventVO actorEvent { get; set; }
}
