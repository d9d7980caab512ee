/*
 * Holds the player's lottery state: the lottery, the reset count and times, and the reward records
 * keyed by serial number.
 */
using System;


public class ActorLotteryVO:Model
{
    public LotteryVO lottery { get; set; }
    
    public int resetCount { get; set; }
    
    public int prizeSn { get; set; }
    
    public Int64 lastResetTime { get; set; }
    
    public Int64 nextResetTime { get; set; }
    
    public IntJsonMap<ActorLotteryRewardVO> rewards { get; set; }
    
    /// <summary>
    /// Looks up rewards by prizeSn and yields null when no entry has that key. Requires rewards to
    /// be set.
    /// </summary>
    public ActorLotteryRewardVO prize {
        get{ ActorLotteryRewardVO r; rewards.TryGetValue(prizeSn,out r); return r; }
    }

}
