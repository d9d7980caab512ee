/*
 * An ActorChest that also lists the initial mercenary ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorDailyLuckyChestVO : ActorChest
{
    public List<int> initialMercenaries { get; set; }
}
