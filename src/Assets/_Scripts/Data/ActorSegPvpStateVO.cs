/*
 * Holds the player's state in a mine group: level, floor, resources, challenge cost, and a team
 * kept as a JSON string. Mine and layer properties are computed from level and floor through
 * DataHelper. NextMine stops at the maximum mine, while downMine and preMine fall back to mine 1.
 */
using System;
using UnityEngine;


public class ActorSegPvpStateVO
{
    public RaceActor actor { get; set; }

    public long groupId { get; set; }

    public int preLevel { get; set; }

    public int level { get; set; }

    public int floor { get; set; }

    public Int64 lastSettledResourceTime { get; set; }

    public Int64 joinGroupTime { get; set; }

    public int resource { get; set; }

    public float resourceSpeed { get; set; }

    public int canRobResource { get; set; }

    public string team { get; set; }

    public int freeChallengeRemains = 0;

    public IdValue<Int64, Int64> challengeCost;

    public int siteId = 0;

    public Int64 expireLeftTime = 0;

    public int exitGroupCode = 0;

    public CombatInitPvpTeamVO TeamVo
    {
        get
        {
            if (String.IsNullOrEmpty(team))
            {
                return null;
            }
            // The team is decoded again on every read, and empty team text gives null.
            return JSON.Decode<CombatInitPvpTeamVO>(team);
            
        }
    }

    public MineLayer mineLayer
    {
        get
        {
            return DataHelper.GetMineLayer(this.level, this.floor);
        }
    }

    public Mine mine
    {
        get
        {
            return DataHelper.GetMine(this.level);
        }
    }

    public Mine NextMine
    {
        get
        {
            var maxMine = DataHelper.MaxMine();
            // At the top mine, the next mine is the top mine itself.
            if (maxMine.level == this.level)
            {
                return maxMine;
            }
            return DataHelper.GetMine(this.level + 1);
        }
    }

    public Mine downMine
    {
        get
        {
            // Clamps to 1: level 1 gives mine 1, and level 5 gives mine 4.
            return DataHelper.GetMine(this.level - 1 > 0 ? this.level - 1 : 1);
        }
    }

    public Mine preMine
    {
        get
        {
            // A preLevel of 0 maps to mine 1.
            return DataHelper.GetMine(this.preLevel != 0 ? this.preLevel : 1);
        }
    }

    public Currency CostCurrency
    {
        get {
            if (challengeCost == null)
            {
                // With no challenge cost, currency 91 is used, and CostAmount reports 0.
                return DataHelper.GetCurrency(Utils.CheckInt(91));
            }
            return DataHelper.GetCurrency(Utils.CheckInt(challengeCost.id)); 
        }
    }

    public int CostAmount
    {
        get {
            if (challengeCost == null)
            {
                return 0;
            }
            return Utils.CheckInt(challengeCost.value); 
        }
    }
}
