/// <summary>
/// Converts a guild leaderboard entry into display data: rank, score, name, icon and a numeric
/// guild id.
/// </summary>
public class RankGuildVO
{

    public RankGuildVO() {
    }
  
    public int guildId { get; set; }

    public string guildName { get; set; }
    public GuildIcon guildIcon { get; set; }

    public long ladderRank { get; set; }

    public double ladderScore { get; set; }
    

    public static RankGuildVO TransformClanBoardItem(ClanBoardItem data) {
        RankGuildVO vo = new RankGuildVO();
        vo.ladderRank = data.rank;
        vo.ladderScore = data.score;

        vo.guildName = data.guild.name;
        // The icon text is parsed as an icon sn only when it is present, otherwise guildIcon stays
        // null. int.Parse throws on non-numeric text, both here and for the id.
        if (!string.IsNullOrEmpty(data.guild.icon)) {
            int iconSn = int.Parse(data.guild.icon);
            vo.guildIcon =  DataHelper.GetGuildIcon(iconSn);
        }
        
        vo.guildId = int.Parse(data.guild.id);

        return vo;
    }
}
