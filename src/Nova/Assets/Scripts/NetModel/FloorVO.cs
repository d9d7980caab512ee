/// <summary>
/// Floor entry: number, level, group, resource speed and occupying actor.
/// </summary>
public class FloorVO
{
	public FloorVO()
	{
	}

	public int num { get; set; }

	public int level { get; set; }

	public string groupId { get; set; }

	public int res_speed { get; set; }

	public int canRobResource { get; set; }

	public RaceActor actor { get; set; }
}
