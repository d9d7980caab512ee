/// <summary>
/// The chest status of an endless-war chapter (0: no chest yet).
/// </summary>
public enum ChestStatus
{
    NOT_FINISH_CLEAR = 1,
    FINISH_CLEAR = 2
}
