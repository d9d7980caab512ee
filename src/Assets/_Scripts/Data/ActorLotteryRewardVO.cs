/*
 * Records one lottery draw: its serial number, the rewards acquired and the draw time.
 */
using System;
using System.Collections.Generic;

public class ActorLotteryRewardVO : Model
{
	
	public int sn { get; set; }
	
	public List<Acquisition> rewards { get; set; }

	public Int64 drawTime { get; set; }

}
