/// <summary>
/// Event entry with sn, image URL, path and begin/end times as longs.
/// </summary>
public class EventVO : Model
{
	public EventVO()
	{
	}

	public int id { get; set; }

	public int sn { get; set; }

	public string imageUrl { get; set; }

	public string path { get; set; }
	
	public long begainTime { get; set; }

	public long endTime { get; set; }

}
