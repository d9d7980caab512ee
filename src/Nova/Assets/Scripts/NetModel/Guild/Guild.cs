/*
 * Guild data with three helpers that compare guildChests against the current server time in
 * milliseconds. Each helper returns the first matching chest in the map's enumeration order, or
 * null when guildChests is null or nothing matches.
 */
using System.Collections.Generic;

public class Guild
{
	public Guild()
	{
	}

	public int id { get; set; }

	public string name { get; set; }

	public long createrId { get; set; }

	public long createTime { get; set; }

	public bool disbanded { get; set; }

	public bool freeNameChange { get; set; }
	
	public GuildPreference preference { get; set; }
	
	public GuildMemberStatistic memberStatistic { get; set; }
	
	public int lastWeekDonations { get; set; }

	public int thisWeekDonations { get; set; }
	
    public Int64JsonMap<GuildChestRecordVO> guildChests { get; set; }

	/**
	 * 获取当前宝箱开始的宝箱
	 */
	public GuildChestRecordVO CurrentStartChest() {
		
		if(this.guildChests == null) {
			
			return null;
		}
		
		foreach(KeyValuePair<long, GuildChestRecordVO> itemVar in this.guildChests){
			
			GuildChestRecordVO chestVo = itemVar.Value;
			
			// Both bounds are strict: with start 1000 and end 2000, a time of 1500 matches, but
			// 1000 and 2000 do not.
			if(chestVo.startTime < TimeUtil.ServerMilliseconds && chestVo.endTime > TimeUtil.ServerMilliseconds){
				
				return chestVo;
			}
		}
		
		return null;
	}
	
	/**
	 * 获取当前宝箱的结束宝箱
	 */
	public GuildChestRecordVO LastChestRecordVo() {
		
		if (this.guildChests == null) {
			
			return null;
		}
		
		foreach (KeyValuePair<long, GuildChestRecordVO> itemVar in this.guildChests) {
			
			GuildChestRecordVO chestVo = itemVar.Value;
			
			if (chestVo.endTime < TimeUtil.ServerMilliseconds) {
				
				return chestVo;
			}
		}
		
		return null;
	}
	
	/**
	 * 获取下一周的宝箱
	 */
	public GuildChestRecordVO WeekChestRecordVo() {
		
		if (this.guildChests == null) {
			
			return null;
		}
		
		foreach (KeyValuePair<long, GuildChestRecordVO> itemVar in this.guildChests) {
			
			GuildChestRecordVO chestVo = itemVar.Value;
			// A chest starting exactly now matches neither this method nor CurrentStartChest.
			if (chestVo.startTime > TimeUtil.ServerMilliseconds) {
				
				return chestVo;
			}
		}
		
		return null;
	}
}
