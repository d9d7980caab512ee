/// <summary>
/// One segment PvP floor: number, level, group, resource speed, rob flag and its actor.
/// </summary>
public class SegPvpFloorVO
{
    public int num { get; set; }
    public int level { get; set; }
    public string groupId { get; set; }
    public int resourceSpeed { get; set; }
    public int canRobResource { get; set; }
    public RaceActor actor { get; set; }
}
