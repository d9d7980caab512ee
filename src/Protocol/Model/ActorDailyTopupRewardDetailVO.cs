/*
 * One daily top-up reward group: its config, group number, reward list and claim time.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorDailyTopupRewardDetailVO : Model
{
    public DailyTopupRewardVO config { get; set; }
    public int groupSn { get; set; }
    public List<Acquisition> rewards { get; set; }
    public long claimTime { get; set; }
}
