/*
 * Tracks the player's participation in one PvP event: credit, life, ticket and time status, the
 * daily match counter and the event definition. The chest comes from JSON as chestFromJson, and
 * the chest property links its definition by code from the event's chest table.
 */
using System;
using System.Linq;
using FullSerializer;


public class ActorPvpEventVO : Model
{
    public long actorId { get; set; }

    public int eventId { get; set; }

    public Int32 credit { get; set; }

    public int life { get; set; }

    public int combatCount { get; set; }

    public int siteId { get; set; }

    public Int64 beginTime { get; set; }

    public Int64 endTime { get; set; }

    public int ticketStatus { get; set; }

    public int timeStatus { get; set; }

    public int ticketCount { get; set; }
    
    public Int64 ticketPurchaseTime { get; set; }

    public int bonusRewardCredit { get; set; }

    public PvpEventVO pvpEvent { get; set; }
    
    public int lockStatus { get; set; }
    
    public TimeValueBean dailyMatchCount { get; set; }

    /// <summary>
    /// Bound to the JSON key "chest". Being private, callers read it through chest, which fills in
    /// the chest reference.
    /// </summary>
    [fsProperty("chest")]
    ActorChest chestFromJson { get; set; }

    public ActorEventRandomDeckDataVO randomDeckModeData { get; set; }

    public ActorChest chest
    {
        get
        {
            if (chestFromJson == null)
            {
                return null;
            }
            if (this.chestFromJson.chest == null) // 生成chest reference
            {
                // Caches the first event chest whose code matches chestCode. If nothing matches,
                // it stays null and the search repeats on the next read.
                var chestVOs = this.pvpEvent.chests.Values;
                this.chestFromJson.chest = chestVOs.FirstOrDefault((val) => (val.code == this.chestFromJson.chestCode));
            }
            return this.chestFromJson;
        }
    }    
    
    public bool FreeChance()
    {
        if (GameData.actor.CheckAdvancedMembership())
        {
            // Advanced members get one extra free ticket. Example: with freeChance 2 and
            // ticketCount 2, the ticket is free only for members.
            return pvpEvent.freeChance + 1 > ticketCount;
        }else
        {
            return pvpEvent.freeChance > ticketCount;
        }
    }

    public bool ReachedDailyLimit()
    {
        if (dailyMatchCount == null)
        {
            return false;
        }

        // Without a daily counter, the limit is treated as not reached.
        if (dailyMatchCount.value >= pvpEvent.chanceLimit) return true;
        return false;
    }

    public Int64 ResetJoinCountTime
    {
        get
        {
            // The reset time is 24 hours (86,400,000 ms) after the counter's time.
            return dailyMatchCount.time + 86400000L;
        }
    }
}
