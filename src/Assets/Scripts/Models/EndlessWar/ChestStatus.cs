/// <summary>
/// The chest status of an endless-war chapter: the dashboard status as the chest reads it
/// (0 challenge, 1 boss fight under way: no chest yet; 2 the chest waits; 3 the chest is claimed).
/// </summary>
public enum ChestStatus
{
    NOT_FINISH_CLEAR = 2,
    FINISH_CLEAR = 3
}
