/*
 * Holds the player's lucky bag state: the bag, the draws made, daily and total reset counts, and
 * the last and next reset times.
 */
using System;
using System.Collections.Generic;


public class ActorLuckyBagVO : Model
{

	public LuckyBagVO luckyBag { get; set; }

	public List<LuckyBagDrawVO> draws { get; set; }

	public int dailyResetCount { get; set; }

	public int totalResetCount { get; set; }

	public Int64 lastResetTime { get; set; }

	public Int64 nextResetTime { get; set; }
}
