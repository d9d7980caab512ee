/// <summary>
/// 玩家简要信息（聊天、分享、战报、排行使用）
/// </summary>
public class ActorInfoVO
{
    public long id { get; set; }
    public string name { get; set; }
    public int level { get; set; }
    public int face { get; set; }
    public int title { get; set; }
    public string country { get; set; }
    public GuildInfoVO guild { get; set; }

    public Face actorFace { get { return DataHelper.GetFace(face); } }
    public Title actorTitle { get { return DataHelper.GetTitle(title); } }
    public Country actorCountry
    {
        get
        {
            // When the stored country code finds no entry, the "US" entry is used instead.
            return DataHelper.GetCountry(country) ?? DataHelper.GetCountry("US");
        }
    }

    /// <summary>
    /// An actor with no guild has no guild icon.
    /// </summary>
    public GuildIcon GuildIcon { get { return guild == null ? null : guild.GuildIcon; } }

    public static ActorInfoVO Initialize(RaceActor raceActor)
    {
        // A null actor gives null rather than an empty record.
        if (raceActor == null)
        {
            return null;
        }

        // The actor's id is a string here and long.Parse throws on text that is not a whole
        // number; the guild is assigned as it stands, not rebuilt.
        return new ActorInfoVO
        {
            id = long.Parse(raceActor.id),
            name = raceActor.name,
            level = raceActor.level,
            face = raceActor.face,
            title = raceActor.title,
            country = raceActor.country,
            guild = raceActor.guildInfoVo
        };
    }

    public static ActorInfoVO Initialize(RivalVO rival)
    {
        if (rival == null)
        {
            return null;
        }

        // A rival's id is already a long, so it is copied without parsing.
        return new ActorInfoVO
        {
            id = rival.id,
            name = rival.name,
            level = rival.level,
            face = rival.face,
            title = rival.title,
            country = rival.country,
            guild = rival.guild
        };
    }
}
