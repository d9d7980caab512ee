/*
 * Daily lucky chest record: a list of mercenary ids and the next refresh timestamp.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorDailyLuckyChestRecordVO
{
    public List<int> mercenaries { get; set; }

    public long nextRefreshTime { get; set; }
}
