/*
 * Top-up points, reward groups keyed by integer, and the last reset time.
 */
using UnityEngine;

public class ActorDailyTopupRewardRecordVO : Model
{
    public int topupPoints { get; set; }
    public IntJsonMap<ActorDailyTopupRewardDetailVO> rewardGroup { get; set; }
    public long lastResetTime { get; set; }
}
