// Stand-in for the game's servers: leading a guild (settings, name, ranks, applications, guild mail), the guild chest,
// the guild expedition's tickets and season award, and the guild's pushes over the message channel. State: dashboards "guild".
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal partial class Commands
    {
        // The refusals of leading a guild: a rank without the right (guild_role), a text too long.
        public const int GUILD_NO_RIGHT = 6050;
        public const int GUILD_TEXT_NOT_VALID = 6051;
        public const int GUILD_NO_TICKET_LEFT = 6052;

        // The config database's CHANGE_GUILD_NAME_COST ('92|200'), GUILD_EXPEDITION_TICKET_PRICE (crystals) and the
        // purchases a season allows (ActorGuildExpeditionRecord.purchaseChance: "3 - purchases" are left).
        private const long GUILD_NAME_COST = 200;
        private const long GUILD_TICKET_PRICE = 50;
        private const int GUILD_TICKET_PURCHASES = 3;
        private const int GUILD_MAIL_TYPE = 2;

        // The message channel's pushes (Socket.cs): the event name and its MessageResponse, given by Server.
        public Action<string, JObject> PushMessage;

        private readonly Random _guildRandom = new Random();

        // ---- ranks ----

        // The guild_role row of a role: its level and rights.
        private Dictionary<string, object> GuildRole(int roleId)
        {
            return ConfigRows("SELECT * FROM guild_role WHERE id = ?", roleId).FirstOrDefault();
        }

        private int GuildRoleOfLevel(long level)
        {
            return (int)(long)ConfigRows("SELECT id FROM guild_role WHERE level = ?", level)[0]["id"];
        }

        private int GuildMemberRole(JObject guild, long actorId)
        {
            return (int)guild["members"][actorId.ToString()]["roleId"];
        }

        // The player's guild, refused when his rank lacks the right (a guild_role column).
        private JObject RequireGuildRight(string right)
        {
            JObject guild = RequireMyGuildState();
            if ((long)GuildRole(GuildMemberRole(guild, _state.ActorId))[right] == 0)
            {
                throw new ServerError(GUILD_NO_RIGHT, "the player's rank has no " + right);
            }
            return guild;
        }

        // The member an officer acts on: another member of a lower rank.
        private JObject GuildLowerMember(JObject guild, string memberId)
        {
            JToken member = memberId == null || memberId == _state.ActorId.ToString() ? null : guild["members"][memberId];
            if (member == null)
            {
                throw new ServerError(GUILD_NOT_FOUND, "no member " + memberId);
            }
            if ((long)GuildRole((int)member["roleId"])["level"] >= (long)GuildRole(GuildMemberRole(guild, _state.ActorId))["level"])
            {
                throw new ServerError(GUILD_NO_RIGHT, "member " + memberId + " is not of a lower rank");
            }
            return (JObject)member;
        }

        // The length of a name as GuildChangeNameView counts it: a character past ASCII counts twice.
        private static int GuildTextLength(string text)
        {
            return text.Sum(c => c > 127 ? 2 : 1);
        }

        // ---- leading a guild ----

        // cmd=savePreference (preference: GuildPreference as JSON): an officer with change_guild_settings sets the
        // description (up to 1000), the badge, the join type, the level limit, the region and the donation cap. Result<bool>.
        [GameCommand("savePreference")]
        private JToken SavePreference(NameValueCollection f)
        {
            JObject guild = RequireGuildRight("change_guild_settings");
            JObject preference = JObject.Parse(f["preference"] ?? "{}");
            if (GuildTextLength((string)preference["description"] ?? string.Empty) > 1000)
            {
                throw new ServerError(GUILD_TEXT_NOT_VALID, "the description is too long");
            }
            JObject saved = (JObject)guild["guild"]["preference"];
            foreach (string key in new[] { "description", "iconId", "minActorLevel", "joinType", "region", "donationCap" })
            {
                if (preference[key] != null)
                {
                    saved[key] = preference[key];
                }
            }
            SetActorGuildInfo(guild);
            return Result(true);
        }

        // cmd=changeGuildName (name): an officer with change_guild_settings names the guild anew (4 to 14, not another
        // guild's name); free once, then it costs crystals. Result<bool> with the money.
        [GameCommand("changeGuildName")]
        private JToken ChangeGuildName(NameValueCollection f)
        {
            JObject guild = RequireGuildRight("change_guild_settings");
            string name = (f["name"] ?? string.Empty).Trim();
            int length = GuildTextLength(name);
            if (length < 4 || length > 14)
            {
                throw new ServerError(GUILD_NAME_NOT_VALID, "a guild name has 4 to 14 characters");
            }
            if (OpenGuildStates().Any(g => g != guild && string.Equals((string)g["guild"]["name"], name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ServerError(GUILD_NAME_NOT_VALID, "guild name taken");
            }
            JObject changes = new JObject();
            if (!(bool)guild["guild"]["freeNameChange"])
            {
                changes = Spend(CURRENCY_CRYSTAL, GUILD_NAME_COST);
            }
            guild["guild"]["name"] = name;
            guild["guild"]["freeNameChange"] = false;
            SetActorGuildInfo(guild);
            return new JObject { ["result"] = true, ["changes"] = changes };
        }

        // cmd=promoteOfficer (memberId): a member of a lower rank rises one rank, up to the promoter's
        // (promote_level_limit); one raised to the leader's rank leads, and the leader steps down a rank. Result<ActorGuild>.
        [GameCommand("promoteOfficer")]
        private JToken PromoteOfficer(NameValueCollection f)
        {
            JObject guild = RequireMyGuildState();
            JObject member = GuildLowerMember(guild, f["memberId"]);
            Dictionary<string, object> self = GuildRole(GuildMemberRole(guild, _state.ActorId));
            Dictionary<string, object> target = GuildRole((int)member["roleId"]);
            if ((long)target["promote_level_limit"] == 0 || (long)self["level"] < (long)target["promote_level_limit"])
            {
                throw new ServerError(GUILD_NO_RIGHT, "the player's rank cannot promote member " + f["memberId"]);
            }
            long level = (long)target["level"] + 1;
            member["roleId"] = GuildRoleOfLevel(level);
            if (level == (long)self["level"])
            {
                guild["members"][_state.ActorId.ToString()]["roleId"] = GuildRoleOfLevel(level - 1);
            }
            return Result(ActorGuildVO(guild));
        }

        // cmd=demoteOfficer (memberId): an officer of a lower rank steps down one rank (demote_level_limit). Result<ActorGuild>.
        [GameCommand("demoteOfficer")]
        private JToken DemoteOfficer(NameValueCollection f)
        {
            JObject guild = RequireMyGuildState();
            JObject member = GuildLowerMember(guild, f["memberId"]);
            Dictionary<string, object> target = GuildRole((int)member["roleId"]);
            if ((long)target["demote_level_limit"] == 0 || (long)GuildRole(GuildMemberRole(guild, _state.ActorId))["level"] < (long)target["demote_level_limit"])
            {
                throw new ServerError(GUILD_NO_RIGHT, "the player's rank cannot demote member " + f["memberId"]);
            }
            member["roleId"] = GuildRoleOfLevel((long)target["level"] - 1);
            return Result(ActorGuildVO(guild));
        }

        // cmd=expelGuildMember (memberId): an officer with kick_member sends a member of a lower rank away, with his card
        // request and open friendly match. Result<ActorGuild>.
        [GameCommand("expelGuildMember")]
        private JToken ExpelGuildMember(NameValueCollection f)
        {
            JObject guild = RequireGuildRight("kick_member");
            GuildLowerMember(guild, f["memberId"]).Parent.Remove();
            ((JObject)guild["requests"]).Remove(f["memberId"]);
            foreach (JToken match in ((JArray)FriendlyState["matches"]).Where(m => m["actorId"].ToString() == f["memberId"]).ToList())
            {
                match.Remove();
            }
            return Result(ActorGuildVO(guild));
        }

        // cmd=processGuildApplicaton (applicantId, accept): an officer with add_member takes an applicant in as a member
        // or turns him away. Result<ActorGuild>.
        [GameCommand("processGuildApplicaton")]
        private JToken ProcessGuildApplicaton(NameValueCollection f)
        {
            JObject guild = RequireGuildRight("add_member");
            JToken application = ((JArray)guild["applications"]).FirstOrDefault(a => a["actorId"].ToString() == f["applicantId"]);
            if (application == null)
            {
                throw new ServerError(GUILD_REQUEST_NOT_VALID, "no application of " + f["applicantId"]);
            }
            ProcessApplication(guild, application, f["accept"] == "true" || f["accept"] == "True");
            return Result(ActorGuildVO(guild));
        }

        // cmd=processApplications (accept): every application at once. Result<ActorGuild>.
        [GameCommand("processApplications")]
        private JToken ProcessApplications(NameValueCollection f)
        {
            JObject guild = RequireGuildRight("add_member");
            foreach (JToken application in ((JArray)guild["applications"]).ToList())
            {
                ProcessApplication(guild, application, f["accept"] == "true" || f["accept"] == "True");
            }
            return Result(ActorGuildVO(guild));
        }

        private void ProcessApplication(JObject guild, JToken application, bool accept)
        {
            application.Remove();
            if (accept)
            {
                guild["members"][application["actorId"].ToString()] = new JObject { ["roleId"] = GuildRoleOfLevel(1), ["joinTime"] = Now() };
            }
        }

        // cmd=sendGuildMail (title, content): an officer with guild_mail writes to every member; the player, a member,
        // finds it in his mailbox. Result<bool>.
        [GameCommand("sendGuildMail")]
        private JToken SendGuildMail(NameValueCollection f)
        {
            JObject guild = RequireGuildRight("guild_mail");
            if (string.IsNullOrWhiteSpace(f["title"]) || string.IsNullOrWhiteSpace(f["content"]))
            {
                throw new ServerError(GUILD_TEXT_NOT_VALID, "a guild mail has a title and a content");
            }
            long id = Mails.Select(m => (long)m["id"]).DefaultIfEmpty(0).Max() + 1;
            long now = Now();
            Mails.Add(new JObject
            {
                ["id"] = id, ["actorId"] = _state.ActorId, ["receiveTime"] = now, ["status"] = 0, ["attachmentStatus"] = 0,
                ["mail"] = new JObject
                {
                    ["id"] = id, ["type"] = GUILD_MAIL_TYPE, ["code"] = string.Empty, ["subject"] = f["title"], ["content"] = f["content"],
                    ["iconUnreadType"] = 0, ["iconUnreadId"] = 0, ["iconReadType"] = 0, ["iconReadId"] = 0,
                    ["sender"] = new JObject { ["id"] = _state.ActorId, ["name"] = _state.Actor["name"] },
                    ["createTime"] = now, ["autoDelete"] = false, ["attachments"] = new JArray(),
                },
            });
            return Result(true);
        }

        // ---- the guild chest: the members' points of a week fill it; a member who took part opens the chest of its level ----

        // GuildChestRecordVO: the seed's days are offsets from the server's start; the progress is the members' points,
        // the level the highest guild_chest row it reached.
        private JObject GuildChestRecord(JObject guild, JProperty chest)
        {
            long start = (long)GuildState["startTime"];
            int progress = ((JObject)chest.Value["points"]).Properties().Sum(p => (int)p.Value);
            return new JObject
            {
                ["id"] = long.Parse(chest.Name),
                ["guildId"] = guild["guild"]["id"],
                ["startTime"] = start + (long)chest.Value["startDays"] * GUILD_DAY,
                ["endTime"] = start + (long)chest.Value["endDays"] * GUILD_DAY,
                ["progress"] = progress,
                ["chestLevel"] = ConfigRows("SELECT chest_level FROM guild_chest WHERE requirement <= ?", progress).Select(r => (long)r["chest_level"]).DefaultIfEmpty(0).Max(),
            };
        }

        // The guild's chest that began last (running or over), or null.
        private JProperty GuildLatestChest(JObject guild)
        {
            return guild["chests"] == null ? null : ((JObject)guild["chests"]).Properties()
                .Where(c => (long)GuildChestRecord(guild, c)["startTime"] <= Now()).OrderBy(c => (long)c.Value["startDays"]).LastOrDefault();
        }

        // ActorGuildChestVO of a member for the latest chest: status 1 when it is over and he took part (its chest to open),
        // 2 once opened, 0 otherwise.
        private JObject ActorGuildChest(JObject guild, JProperty chest, long actorId)
        {
            JObject record = GuildChestRecord(guild, chest);
            int points = (int?)chest.Value["points"][actorId.ToString()] ?? 0;
            bool over = (long)record["endTime"] <= Now();
            int status = !over || points == 0 || (long)record["chestLevel"] == 0 ? 0 : ((JArray)chest.Value["opened"]).Any(a => (long)a == actorId) ? 2 : 1;
            return new JObject
            {
                ["id"] = record["id"],
                ["actorId"] = actorId,
                ["guildChest"] = record,
                ["points"] = points,
                ["status"] = status,
                ["chestCode"] = status == 0 ? null : ConfigRows("SELECT chest_code FROM guild_chest WHERE chest_level = ?", (long)record["chestLevel"])[0]["chest_code"] as string,
                ["member"] = GuildMemberRecord(actorId, guild)["member"],
            };
        }

        private JObject GuildChests(JObject guild)
        {
            var chests = new JObject();
            foreach (JProperty chest in guild["chests"] == null ? Enumerable.Empty<JProperty>() : ((JObject)guild["chests"]).Properties())
            {
                chests[chest.Name] = GuildChestRecord(guild, chest);
            }
            return chests;
        }

        // cmd=getGuildChestDetail: Result<GuildChestDetailVO>: the guild's chests and each member's part in the latest.
        [GameCommand("getGuildChestDetail")]
        private JToken GetGuildChestDetail(NameValueCollection f)
        {
            JObject guild = RequireMyGuildState();
            JProperty latest = GuildLatestChest(guild);
            var members = new JObject();
            foreach (JProperty member in latest == null ? Enumerable.Empty<JProperty>() : ((JObject)guild["members"]).Properties())
            {
                members[member.Name] = ActorGuildChest(guild, latest, long.Parse(member.Name));
            }
            return Result(new JObject { ["guildChests"] = GuildChests(guild), ["actorGuildChests"] = members });
        }

        // cmd=openGuildChest (guildId, startTime): the player opens his chest of the chest that began then, when it is
        // over and he took part; its gold is his. Result<ActorGuildChestVO> with the money.
        [GameCommand("openGuildChest")]
        private JToken OpenGuildChest(NameValueCollection f)
        {
            JObject guild = RequireMyGuildState();
            JProperty latest = GuildLatestChest(guild);
            JObject mine = latest == null || guild["guild"]["id"].ToString() != f["guildId"] ? null : ActorGuildChest(guild, latest, _state.ActorId);
            if (mine == null || mine["guildChest"]["startTime"].ToString() != f["startTime"] || (int)mine["status"] != 1)
            {
                throw new ServerError(CHEST_NOT_READY, "no guild chest to open");
            }
            ((JArray)latest.Value["opened"]).Add(_state.ActorId);
            JObject answer = Result(ActorGuildChest(guild, latest, _state.ActorId));
            answer["changes"] = AdvMoneyChanges(ADV_GOLD, AdvChestGold((string)mine["chestCode"]));
            return answer;
        }

        // ---- the guild expedition: tickets bought, the season's award ----

        // cmd=purchaseGuildExpeditionTicket (useCrystal): a ticket more for crystals, a few a season.
        // Result<ActorGuildExpeditionDashboard> with the money.
        [GameCommand("purchaseGuildExpeditionTicket")]
        private JToken PurchaseGuildExpeditionTicket(NameValueCollection f)
        {
            RequireMyGuildState();
            JObject record = (JObject)ExpeditionState["record"];
            if ((int)record["purchaseChance"] >= GUILD_TICKET_PURCHASES)
            {
                throw new ServerError(GUILD_NO_TICKET_LEFT, "no ticket left to buy this season");
            }
            long crystals = PvpSpend(CURRENCY_CRYSTAL, GUILD_TICKET_PRICE);
            record["purchaseChance"] = (int)record["purchaseChance"] + 1;
            record["bonusChance"] = (int)record["bonusChance"] + 1;
            JObject answer = (JObject)GetGuildExpeditionDashboard(f);
            answer["changes"] = new JObject { ["money"] = new JObject { [CURRENCY_CRYSTAL.ToString()] = crystals } };
            return answer;
        }

        // cmd=receiveGuildExpeditionAward: after the season, a player who earned credit takes the award of the level his
        // guild's points reached (guild_boss_reward): each row of its guild_boss_reward_matrix drawn by its weight (in a
        // hundred), an "award" its money, a "random_card" cards of one of his heroes of the rarity. Result<ActorGuildExpeditionDashboard>
        // with the acquisitions.
        [GameCommand("receiveGuildExpeditionAward")]
        private JToken ReceiveGuildExpeditionAward(NameValueCollection f)
        {
            JObject guild = RequireMyGuildState();
            JObject season = ExpeditionSeasonRecord(guild);
            if (ExpeditionActorStatus(season) != 2)
            {
                throw new ServerError(GUILD_REQUEST_NOT_VALID, "no season award to take");
            }
            long level = ConfigRows("SELECT guild_boss_reward_level FROM guild_boss_reward WHERE level_up_requirement <= ?", (int)season["points"])
                .Select(r => (long)r["guild_boss_reward_level"]).DefaultIfEmpty(0).Max();
            const string matrix = " FROM guild_boss_reward_matrix m JOIN {0} ON x.code = m.reward_code WHERE m.season_id = ? AND m.guild_boss_reward_level = ? AND m.reward_type = '{1}'";
            var acquisitions = new JArray();
            foreach (Dictionary<string, object> award in ConfigRows("SELECT x.target_id, x.amount, m.weight" + string.Format(matrix, "award x", "award"), (int)season["season"]["id"], level)
                .Where(r => _guildRandom.Next(100) < (long)r["weight"]))
            {
                acquisitions.Add(AdvAcquisition((int)(long)award["target_id"], (long)award["amount"]));
            }
            var cards = new JObject();
            foreach (Dictionary<string, object> card in ConfigRows("SELECT x.rarity, x.amount, m.weight" + string.Format(matrix, "random_card_award x", "random_card"), (int)season["season"]["id"], level)
                .Where(r => _guildRandom.Next(100) < (long)r["weight"]))
            {
                string[] heroes = ((JObject)_state.Actor["mercenaries"]).Properties().Select(p => p.Name).Where(id => GuildMercenaryRarity(int.Parse(id)) == (long)card["rarity"]).ToArray();
                if (heroes.Length > 0)
                {
                    string hero = heroes[_guildRandom.Next(heroes.Length)];
                    cards[hero] = ((int?)cards[hero] ?? 0) + (int)(long)card["amount"];
                }
            }
            ExpeditionState["record"]["awardReceived"] = true;
            JObject answer = (JObject)GetGuildExpeditionDashboard(f);
            answer["changes"] = Grant(acquisitions);
            answer["changes"]["mercenaries"] = EcoAddCards(cards, (JArray)answer["changes"]["acquisitions"]);
            return answer;
        }

        // ActorGuildExpeditionRecord.status: 2 while the award of a season over waits for a player who earned credit,
        // 3 once the season is over otherwise; the record's own status while it runs.
        private int ExpeditionActorStatus(JObject season)
        {
            JObject record = (JObject)ExpeditionState["record"];
            if ((int)season["status"] != 3)
            {
                return (int)record["status"];
            }
            return (int)record["credit"] > 0 && !((bool?)record["awardReceived"] ?? false) ? 2 : 3;
        }

        // The best team of a boss battle of the player (its heroes and credit), kept while no battle earns more.
        private void ExpeditionTopTeam(JObject status, int credit)
        {
            JObject record = (JObject)ExpeditionState["record"];
            if (record["topTeam"] == null || credit > (int)record["topTeam"]["credit"])
            {
                record["topTeam"] = new JObject { ["team"] = new JArray(((JArray)status["attackTeam"]).Select(r => r["prototypeId"])), ["credit"] = credit };
            }
        }

        // ---- the message channel ----

        // Pushes a guild member's event to the player: "FRIENDLY_BATTLE_ACTION" with a MessageDetail (type, data) as text.
        private void PushFriendlyBattleAction(long senderId, GuildActorEventMsgType type, string data)
        {
            var detail = new JObject { ["type"] = (int)type, ["data"] = data, ["sender"] = senderId.ToString(), ["sendTime"] = Now() };
            PushMessage?.Invoke("FRIENDLY_BATTLE_ACTION", new JObject { ["data"] = detail.ToString(Formatting.None) });
        }

        // GuildActorEventMsgType: the kinds of a guild member's event.
        private enum GuildActorEventMsgType
        {
            JOIN_FRIENDLY_MATCH = 4,
            CANCEL_FRIENDLY_MATCH = 5,
            FINISH_FRIENDLY_MATCH = 6,
        }
    }
}
