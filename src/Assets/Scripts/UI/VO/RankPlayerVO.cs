/// <summary>
/// Converts a player leaderboard entry into display data. It copies rank, score, name, level and
/// guild name, and takes face, title, guild icon and country only when the entry carries them.
/// </summary>
public class RankPlayerVO {
    public RankPlayerVO() {
    }

    public long id { get; set; }
    public long ladderRank { get; set; }

    public double ladderScore { get; set; }

    public string name { get; set; }
    public int level { get; set; }
    public Face face { get; set; }

    public Title title { get; set; }
    public Country country { get; set; }
    public string guildName { get; set; }

    public GuildIcon guildIcon { get; set; }

    public string flagImageName { get; set; }

    public static RankPlayerVO TransformLeadingBoardItem(LeadingBoardItem data) {
        RankPlayerVO vo = new RankPlayerVO();
        // long.Parse throws if the actor id is not numeric text.
        vo.id = long.Parse(data.actor.id);
        vo.ladderRank = data.rank;
        vo.ladderScore = data.score;
        vo.name = data.actor.name;
        
        vo.level = data.actor.level;
        vo.guildName = data.actor.guildName;
        if (data.actor.GuildIcon != null) {
            vo.guildIcon = data.actor.GuildIcon;
        }
        if (data.actor.actorFace != null) {
            vo.face = data.actor.actorFace;
        }

        if (data.actor.actorTitle != null) {
            vo.title = data.actor.actorTitle;
        }
        // The flag image is the country's icon; it stays null when the entry has no country
        // object.
        if (data.actor.actorCountry != null) {
            vo.flagImageName = data.actor.actorCountry.icon;
        }
        if (data.actor.country != null) {
            vo.country = data.actor.actorCountry;
        }
      

      return vo;
    }
}
