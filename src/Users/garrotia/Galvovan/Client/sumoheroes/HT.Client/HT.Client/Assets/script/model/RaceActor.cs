/*
 * Describes a player as shown in races and PvP: profile, guild and location fields plus a map of
 * heroes. The computed properties look up face, title, country and guild icon through DataHelper
 * on every read, so nothing is cached here.
 */
using System.Collections.Generic;

public class RaceActor
{
    public string id { get; set; }
    public string name { get; set; }
    public int level { get; set; }
    public int face { get; set; }
    public int title { get; set; }
    public string guildId { get; set; }
    public string guildName { get; set; }
    public string guildIcon { get; set; }
    public string profile { get; set; }
    public string serverId { get; set; }
    public string serverName { get; set; }
    public string country { get; set; }
    public string city { get; set; }
    public string locale { get; set; }
    public string icon { get; set; }
    public int score { get; set; }
    public Dictionary<string, string> heroes { get; set; }


    public Face actorFace { get { return DataHelper.GetFace(face); } }
    public Title actorTitle { get { return DataHelper.GetTitle(title); } }
    public Country actorCountry
    {
        get
        {
            // An unknown or missing country code falls back to the "US" entry.
            return DataHelper.GetCountry(country) ?? DataHelper.GetCountry("US");
        }
    }

    public GuildIcon GuildIcon { get { return DataHelper.GetGuildIcon(Utils.CheckInt(guildIcon)); } }

    public GuildInfoVO guildInfoVo {
        get {
            // Guild info is built only when guild name and icon are both set and Utils.CheckInt of
            // the icon is nonzero. The built info always has id 0.
            if (!string.IsNullOrEmpty(guildName) && !string.IsNullOrEmpty(guildIcon) && Utils.CheckInt(guildIcon) != 0)
            {
                return new GuildInfoVO(0, guildName, Utils.CheckInt(guildIcon));
            }
            else
            {
                return null;
            }
        }
    }
}
