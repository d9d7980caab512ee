    /*
     * Holds a race opponent's display data under a string id. The header, border and country
     * images and the guild info are derived on read, from numeric ids or codes through DataHelper,
     * unless an explicit value was stored.
     */
    using System.Collections.Generic;

    public class RaceActorVOString
    {
        public RaceActorVOString() { }
        public string id { get; set; }
        public string name { get; set; }
        public string guildName { get; set; }
        public string guildIcon { get; set; }
        public string guildId { get; set; }
        public string serverName { get; set; }
        public string country { get; set; }
        public string city { get; set; }
        /// <summary>
        /// Face 0 means no header image even if one was assigned. Otherwise a stored value wins
        /// over the face table's icon.
        /// </summary>
        public string headerImage
        {
            get
            {
                if (face == 0)
                {
                    return null;
                }
                else
                {
                    return _headerImage == null ? DataHelper.GetFace(face).resource.icon : _headerImage;
                }
            }
            set { _headerImage = value; }
        }
        string _headerImage;
        /// <summary>
        /// Read-only. The icon comes from the country table keyed by the country code, and a null
        /// or empty code yields null.
        /// </summary>
        public string countryImage
        {
            get
            {
                if (string.IsNullOrEmpty(country))
                {
                    return null;
                }
                else
                {
                    return _countryImg == null ? DataHelper.GetCountry(country).icon : _countryImg;
                }
            }
        }
        string _countryImg;
        /// <summary>
        /// Same rule as headerImage, keyed by title: 0 gives null, and otherwise a stored value
        /// wins over the title table's icon.
        /// </summary>
        public string borderImage
        {
            get
            {
                if (title == 0)
                {
                    return null;
                }
                else
                {
                    return _borderImage == null ? DataHelper.GetTitle(title).resource.icon : _borderImage;
                }
            }
            set { _borderImage = value; }
        }
        string _borderImage;
        public int score { get; set; }
        public int level { get; set; }
        public ChallengerHeadVO headVo { get; set; }
        public Dictionary<int, RaceMercenaryVO> raceMercenaryVos { get; set; }
        public int face { get; set; }
        public int title { get; set; }
        /// <summary>
        /// Built fresh on every read, with id 0, and only when guildName and guildIcon are both
        /// non-empty and Utils.CheckInt of guildIcon is nonzero; otherwise it is null.
        /// </summary>
        public GuildInfoVO guild
        {
            get
            {
                return ((!string.IsNullOrEmpty(guildName)) && (!string.IsNullOrEmpty(guildIcon)) && Utils.CheckInt<string>(guildIcon) != 0)
                    ? new GuildInfoVO(0, guildName, Utils.CheckInt<string>(guildIcon))
                    : null;
            }
        }

        /// <summary>
        /// Copies an actor into this shape. actor.face and actor.title must be non-null, because
        /// both the icons and the ids are read from them. An actor without a guild gets the literal
        /// guild name "null guild". guildIcon is never set here, so guild stays null on these
        /// objects until guildIcon is assigned.
        /// </summary>
        public static RaceActorVOString Initialize(Actor actor)
        {
            return new RaceActorVOString
            {
                id = actor.id.ToString(),
                name = actor.name,
                guildName = actor.guild == null ? "null guild" : actor.guild.name,
                country = actor.country,
                level = actor.level,
                headerImage = actor.face.resource.icon,
                borderImage = actor.title.resource.icon,
                face = actor.face.id,
                title = actor.title.id
            };
        }
    }
