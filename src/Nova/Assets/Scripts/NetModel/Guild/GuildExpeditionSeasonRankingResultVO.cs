/*
 * Season ranking list with a lookup of the current actor's guild row.
 */
#region namespace using

using System.Collections.Generic;

#endregion

public class GuildExpeditionSeasonRankingResultVO {
    public int seasonId;
    public int ranking;
    public List<GuildExpeditionRankingVO> rankings;

    /// <summary>
    /// Returns null when rankings or the actor's guild is null, or when no row matches. Otherwise
    /// it returns the first row whose guild id equals the actor's guild id.
    /// </summary>
    public GuildExpeditionRankingVO myGuildExpeditionRankingVo {
        get {
            if (rankings == null || GameData.actor.guild == null) return null;
            return rankings.Find (x => x.guild.id == GameData.actor.guild.id);
        }
    }
}
