public class PvpLadderCombat
{
    /// <summary>
    /// SegPvpCombat's id
    /// </summary>
    public long id { get; set; }

    /// <summary>
    /// battle type: 0 - attack; 1 - report replay; 2 - defense replay
    /// </summary>
    public int combatType { get; set; }

    public int seasonId { get; set; }

    /// <summary>
    /// PvpEvent's id
    /// </summary>
    public string pvpGameId { get; set; }
    public long attackerId { get; set; }
    public long defenderId { get; set; }

    /// <summary>
    /// 該則戰報的民宿，或對於 challenger 來說的平手vo data
    /// </summary>
    public RaceActor opponent { get; set; }
    public int siteId { get; set; }

    /// <summary>
    /// 0: Challenge init; 1: OK; 2: Failed; 3: incident combat
    /// </summary>
    public int status { get; set; }
    public long startTime { get; set; }

    /// <summary>
    /// 對於Defender來說，Challenger的Ranking；
    /// 對於Challenger來說，0
    /// </summary>
    public int ranking { get; set; }
    /// <summary>
    /// 對於Defender來說，Challenger的積分；
    /// 對於Challenger來說，還沒打完時，僅顯示自己積分；打完後 = 雙方積分
    /// </summary>
    public double score { get; set; }

    /// <summary>
    /// 積分可能是浮點數
    /// </summary>
    public double scoreChange { get; set; }

    /// <summary>
    /// attackTeam and defendTeam hold JSON text for HistoryVo. Read them through GetAttackTeam and
    /// GetDefendTeam.
    /// </summary>
    public string attackTeam { get; set; }
    public string defendTeam { get; set; }

    /// <summary>
    /// Parses on every call with no caching, so each call returns a separately decoded object.
    /// </summary>
    public HistoryVo GetAttackTeam()
    {
        return JSON.Decode<HistoryVo>(attackTeam);
    }

    public HistoryVo GetDefendTeam()
    {
        return JSON.Decode<HistoryVo>(defendTeam);
    }
}
