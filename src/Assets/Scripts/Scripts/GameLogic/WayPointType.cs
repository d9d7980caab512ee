/// <summary>
/// The marks of a move path on the board: walked steps, flown steps, and the destination.
/// </summary>
public enum WayPointType
{
    Walk,
    fly,
    target
}
