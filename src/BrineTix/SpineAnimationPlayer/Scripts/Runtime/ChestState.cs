/// <summary>
/// The animation state of a chest; Disabled and Ready are the states of an arena ranking chest.
/// </summary>
public enum ChestState
{
    idle,
    stand,
    unlocked,
    open,
    opened,
    pop,
    empty,
    Disabled,
    Ready
}
