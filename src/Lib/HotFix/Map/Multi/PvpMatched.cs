using System.Collections.Generic;

public class PvpMatched
{
    /// <summary>
    /// 战斗id
    /// </summary>
    public string gameId { get; set; }
    /// <summary>
    /// 0:匹配上了 >0: 没匹配上 失败
    /// </summary>
    public int code { get; set; }
    /// <summary>
    /// code >0 表示可匹配时间 <=0表示匹配到了 且是阶段1
    /// </summary>
    public long preparableTime { get; set; }

    public string battleMapId { get; set; }

    public RaceActor attacker { get; set; }

    public RaceActor defender { get; set; }

    public string attackerTeam { get; set; }

    public string defenderTeam { get; set; }

    /// <summary>
    /// 6随机数
    /// </summary>
    public List<float> rands { get; set; }


    /// <summary>
    /// 攻击方 数据
    /// </summary>
    public CombatInitPvpTeamVO attackerTeamVO
    {
        // Decoded again from the JSON string on every read, so each access builds a new object;
        // keep the result when it is needed more than once.
        get { return JSON.Decode<CombatInitPvpTeamVO>(this.attackerTeam); }
    }

    /// <summary>
    /// 防守方 数据
    /// </summary>
    public CombatInitPvpTeamVO defenderTeamVO
    {
        // Decoded per read, the same as attackerTeamVO.
        get { return JSON.Decode<CombatInitPvpTeamVO>(this.defenderTeam); }
    }
}
