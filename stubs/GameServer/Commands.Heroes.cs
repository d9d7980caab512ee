// Stand-in for the game's servers: the hero commands (a hero's level raised with cards, guild points and gold; a hero's cards exchanged for guild points).
using System;
using System.Collections.Specialized;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal partial class Commands
    {
        // The refusals of the hero commands (2001 is the shared "not enough gold").
        public const int HERO_NOT_ENOUGH_GOLD = 2001;
        public const int HERO_NOT_OWNED = 2110;
        public const int HERO_BAD_LEVEL = 2111;
        public const int HERO_NOT_ENOUGH_GUILD_POINTS = 2112;
        public const int HERO_NO_CARDS = 2113;

        // cmd=upgradeMercenary (mercenaryId, level): raises the hero one level, to the level asked. The level's row of
        // the hero's rarity names the cards it consumes, the gold it costs and the exp the player gains; cards the
        // hero lacks are bought with guild points at the row's rate. Answers Result<ActorMercenary> with the changed
        // money, hero, guild points and player exp/level.
        [GameCommand("upgradeMercenary")]
        private JToken HeroUpgrade(NameValueCollection f)
        {
            JObject mercenary = HeroOf(f["mercenaryId"]);
            int level = (int)mercenary["level"] + 1;
            if (f["level"] != level.ToString())
            {
                throw new ServerError(HERO_BAD_LEVEL, "the hero's next level is " + level + ", not " + f["level"]);
            }
            JObject row = HeroLevelRow(mercenary, level);
            JObject actorLevel = (JObject)HeroRules["actorLevels"][_state.Actor["level"].ToString()];
            if (row == null || actorLevel == null || level > (int)actorLevel["maxMercenaryLevel"])
            {
                throw new ServerError(HERO_BAD_LEVEL, "the hero cannot reach level " + level + " now");
            }

            int amount = (int)mercenary["amount"];
            int consume = (int)row["consume"];
            int points = Math.Max(0, consume - amount) * (int)row["guildPointRate"];
            if (points > (int)_state.Actor["guildPoints"])
            {
                throw new ServerError(HERO_NOT_ENOUGH_GUILD_POINTS, "not enough guild points: " + points + " needed");
            }
            string currency = row["currency"].ToString();
            long cost = (long)row["cost"];
            JObject money = (JObject)_state.Actor["money"];
            long gold = money[currency] == null ? 0 : (long)money[currency];
            if (cost > gold)
            {
                throw new ServerError(HERO_NOT_ENOUGH_GOLD, "not enough gold: " + cost + " needed");
            }

            mercenary["amount"] = Math.Max(0, amount - consume);
            mercenary["level"] = level;
            money[currency] = gold - cost;
            JObject changes = new JObject
            {
                ["money"] = new JObject { [currency] = gold - cost },
                ["mercenaries"] = new JObject { [mercenary["mercenaryId"].ToString()] = mercenary.DeepClone() },
                ["attributes"] = new JObject { ["0"] = HeroAddExp((int)row["exp"]) },
            };
            if (points > 0)
            {
                changes["guildRecord"] = HeroChangeGuildPoints(-points);
            }
            return new JObject
            {
                ["result"] = mercenary.DeepClone(),
                ["changes"] = changes,
            };
        }

        // cmd=exchangeMercenary (mercenaryId): exchanges all the hero's cards for guild points, at the rate of the
        // hero's level row. Answers Result<bool> with the changed hero and guild points.
        [GameCommand("exchangeMercenary")]
        private JToken HeroExchange(NameValueCollection f)
        {
            JObject mercenary = HeroOf(f["mercenaryId"]);
            int amount = (int)mercenary["amount"];
            if (amount <= 0)
            {
                throw new ServerError(HERO_NO_CARDS, "the hero has no cards to exchange");
            }
            int level = (int)mercenary["level"];
            JObject row = HeroLevelRow(mercenary, level) ?? HeroLevelRow(mercenary, level + 1);
            mercenary["amount"] = 0;
            return new JObject
            {
                ["result"] = true,
                ["changes"] = new JObject
                {
                    ["mercenaries"] = new JObject { [mercenary["mercenaryId"].ToString()] = mercenary.DeepClone() },
                    ["guildRecord"] = HeroChangeGuildPoints(amount * (int)row["guildPointRate"]),
                },
            };
        }

        // data/seed.e.json "heroRules": each hero's rarity, the level rows of each rarity, the player's levels.
        private JObject HeroRules
        {
            get { return (JObject)_state.Dashboards["heroRules"]; }
        }

        private JObject HeroOf(string mercenaryId)
        {
            JObject mercenary = string.IsNullOrEmpty(mercenaryId) ? null : _state.Actor["mercenaries"][mercenaryId] as JObject;
            if (mercenary == null)
            {
                throw new ServerError(HERO_NOT_OWNED, "the player has no hero " + mercenaryId);
            }
            return mercenary;
        }

        private JObject HeroLevelRow(JObject mercenary, int level)
        {
            JToken rarity = HeroRules["rarity"][mercenary["mercenaryId"].ToString()];
            JToken levels = rarity == null ? null : HeroRules["rarityLevels"][rarity.ToString()];
            return levels == null ? null : levels[level.ToString()] as JObject;
        }

        // Adds exp to the player, raising the level while the exp reaches the next one. Answers the changed attributes
        // (1 = exp, 2 = level).
        private JObject HeroAddExp(int exp)
        {
            JObject actor = _state.Actor;
            int total = (int)actor["exp"] + exp;
            int level = (int)actor["level"];
            JObject attributes = new JObject { ["1"] = total };
            JToken next;
            while ((next = HeroRules["actorLevels"][(level + 1).ToString()]) != null && total >= (int)next["exp"])
            {
                level++;
                attributes["2"] = level;
            }
            actor["exp"] = total;
            actor["level"] = level;
            return attributes;
        }

        private JObject HeroChangeGuildPoints(int change)
        {
            int points = (int)_state.Actor["guildPoints"] + change;
            _state.Actor["guildPoints"] = points;
            return new JObject { ["actorId"] = _state.ActorId, ["points"] = points };
        }
    }
}
