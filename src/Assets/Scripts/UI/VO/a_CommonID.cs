/// <summary>
/// The targetId of an actor-attribute reward: the actor attribute ids of the config database.
/// </summary>
public enum a_CommonID
{
    exp = 1
}
