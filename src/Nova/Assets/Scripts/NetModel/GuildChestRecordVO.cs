/// <summary>
/// One guild chest window: id, guild, start and end times, one-star progress and chest level.
/// </summary>
public class GuildChestRecordVO : Model
{
	public GuildChestRecordVO()
	{
	}
	//ID
	public long id { get; set; }
	//公会ID
	public int guildId { get; set; }
	//开始时间
	public long startTime {get; set; }
	//结束时间
	public long endTime { get; set; }
	//宝箱一星进度
	public int progress { get; set; }
	//宝箱等级
	public int chestLevel { get; set; }
}
