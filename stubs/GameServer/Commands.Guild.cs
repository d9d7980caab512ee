// Stand-in for the game's servers: the guild (search, create, apply, leave, members, donations), the guild chat and its
// message broker's long poll, the guild expedition and the guild's friendly battles. State: dashboards "guild".
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal partial class Commands
    {
        // Error codes of the guild commands (6049 is the one FriendlyBattleViewModel checks: not in a guild).
        public const int GUILD_NAME_NOT_VALID = 6040;
        public const int GUILD_MONEY_NOT_ENOUGH = 6041;
        public const int GUILD_ALREADY_IN = 6042;
        public const int GUILD_NOT_FOUND = 6043;
        public const int GUILD_CLOSED = 6044;
        public const int GUILD_DONATION_NOT_VALID = 6045;
        public const int GUILD_NO_CARD = 6046;
        public const int GUILD_REQUEST_NOT_VALID = 6047;
        public const int GUILD_NOT_IN = 6049;

        // The config database's GUILD_CREATE_COST ('91|10000') and GUILD_FIRST_REQUEST_PENDDING; a request waits 8 hours.
        private const int GUILD_GOLD = 91;
        private const long GUILD_CREATE_COST = 10000;
        private const long GUILD_REQUEST_INTERVAL = 8 * 3600 * 1000L;
        private const long GUILD_DAY = 24 * 3600 * 1000L;

        // The guild points (credit_reward) and the gold (money) a donated card of each rarity earns: donation_card_config.
        private static readonly Dictionary<int, int> GUILD_DONATION_POINTS = new Dictionary<int, int> { { 1, 1 }, { 2, 5 }, { 3, 50 }, { 4, 500 } };
        private static readonly Dictionary<int, int> GUILD_DONATION_GOLD = new Dictionary<int, int> { { 1, 5 }, { 2, 50 }, { 3, 500 }, { 4, 5000 } };

        // The broker's long poll waits this long for a message before answering none: within the shortest wait its caller
        // gives a request (MessageSystem's subscription gives up after 10 s, its poll after 90 s).
        private const int MBROKER_POLL_WAIT_MS = 5000;

        private readonly object _guildChatLock = new object();
        private Dictionary<string, List<JObject>> _guildChat;
        private long _lastGuildMessageId;

        // ---- the guild's state ----

        private JObject GuildState
        {
            get
            {
                JObject state = (JObject)_state.Dashboards["guild"];
                if (state["started"] == null)
                {
                    StartGuildState(state);
                }
                return state;
            }
        }

        // Seed times of 0 become times before the server's start: members joined days ago, requests were made hours ago.
        private void StartGuildState(JObject state)
        {
            long now = Now();
            foreach (JProperty guild in ((JObject)state["guilds"]).Properties())
            {
                JObject g = (JObject)guild.Value;
                GuildStampIfZero(g["guild"], "createTime", now - 30 * GUILD_DAY);
                foreach (JProperty member in ((JObject)g["members"]).Properties())
                {
                    GuildStampIfZero(member.Value, "joinTime", now - 2 * GUILD_DAY);
                }
                foreach (JProperty request in ((JObject)g["requests"]).Properties())
                {
                    GuildStampIfZero(request.Value, "requestTime", now - 3600 * 1000L);
                }
            }
            JObject record = (JObject)state["record"];
            GuildStampIfZero(record, "lastJoinTime", now - 2 * GUILD_DAY);
            state["startTime"] = now;
            state["started"] = true;
        }

        private static void GuildStampIfZero(JToken obj, string key, long time)
        {
            if (obj[key] == null || (long)obj[key] == 0)
            {
                obj[key] = time;
            }
        }

        private JObject Guilds
        {
            get { return (JObject)GuildState["guilds"]; }
        }

        // The guild the player is in (its state: guild, members, requests), or null.
        private JObject MyGuildState()
        {
            JToken guild = _state.Actor["guild"];
            if (guild == null || guild.Type != JTokenType.Object)
            {
                return null;
            }
            return (JObject)Guilds[guild["id"].ToString()];
        }

        private JObject RequireMyGuildState()
        {
            JObject guild = MyGuildState();
            if (guild == null)
            {
                throw new ServerError(GUILD_NOT_IN, "not in a guild");
            }
            return guild;
        }

        private JObject FindGuildState(string guildId)
        {
            JObject guild = string.IsNullOrEmpty(guildId) ? null : (JObject)Guilds[guildId];
            if (guild == null || (bool)guild["guild"]["disbanded"])
            {
                throw new ServerError(GUILD_NOT_FOUND, "no guild " + guildId);
            }
            return guild;
        }

        private IEnumerable<JObject> OpenGuildStates()
        {
            return Guilds.Properties().Select(p => (JObject)p.Value).Where(g => !(bool)g["guild"]["disbanded"]);
        }

        // GuildActorInfo of a member: the player from the actor, the others from the seed's actors.
        private JObject GuildActorInfo(long actorId, JObject guild)
        {
            JObject info;
            if (actorId == _state.ActorId)
            {
                JObject actor = _state.Actor;
                info = new JObject
                {
                    ["id"] = actorId,
                    ["name"] = actor["name"],
                    ["faceId"] = actor["face"],
                    ["titleId"] = actor["title"],
                    ["level"] = actor["level"],
                    ["country"] = actor["country"],
                    ["mercenaryLevels"] = ((JObject)actor["mercenaries"]).Properties().Sum(m => (int)m.Value["level"]),
                    ["pvpLadderScores"] = 0,
                    ["lastLoginTime"] = actor["lastLoginTime"],
                    ["online"] = true,
                };
            }
            else
            {
                info = (JObject)GuildState["actors"][actorId.ToString()].DeepClone();
                info["id"] = actorId;
            }
            if (guild != null)
            {
                info["guild"] = new JObject { ["id"] = guild["guild"]["id"], ["name"] = guild["guild"]["name"] };
            }
            return info;
        }

        private int GuildActorLevel(long actorId)
        {
            return actorId == _state.ActorId ? (int)_state.Actor["level"] : (int)GuildState["actors"][actorId.ToString()]["level"];
        }

        // Guild: the guild with its member statistic.
        private JObject GuildVO(JObject guild)
        {
            JObject vo = (JObject)guild["guild"].DeepClone();
            JObject members = (JObject)guild["members"];
            vo["memberStatistic"] = new JObject
            {
                ["count"] = members.Count,
                ["totalActorLevel"] = members.Properties().Sum(m => GuildActorLevel(long.Parse(m.Name))),
                ["totalMercenaryLevel"] = 0,
            };
            return vo;
        }

        private static JObject GuildInfo(JObject guild)
        {
            JToken g = guild["guild"];
            return new JObject { ["id"] = g["id"], ["name"] = g["name"], ["iconId"] = g["preference"]["iconId"] };
        }

        // ActorGuildRecord of a member: the player's from the guild state's record, the others' from their member entry.
        private JObject GuildMemberRecord(long actorId, JObject guild)
        {
            JObject member = (JObject)guild["members"][actorId.ToString()];
            JObject record = actorId == _state.ActorId ? (JObject)GuildState["record"].DeepClone() : new JObject { ["actorId"] = actorId };
            record["actorId"] = actorId;
            record["points"] = actorId == _state.ActorId ? _state.Actor["guildPoints"] : 0;
            record["member"] = new JObject
            {
                ["actor"] = GuildActorInfo(actorId, guild),
                ["guildId"] = guild["guild"]["id"],
                ["roleId"] = member["roleId"],
                ["joinTime"] = member["joinTime"],
            };
            record["guild"] = GuildInfo(guild);
            return record;
        }

        // The player's ActorGuildRecord, in a guild or not.
        private JObject MyGuildRecord()
        {
            JObject guild = MyGuildState();
            if (guild != null)
            {
                return GuildMemberRecord(_state.ActorId, guild);
            }
            JObject record = (JObject)GuildState["record"].DeepClone();
            record["actorId"] = _state.ActorId;
            record["points"] = _state.Actor["guildPoints"];
            return record;
        }

        private JObject GuildDonationRequest(JObject request)
        {
            JObject vo = (JObject)request.DeepClone();
            JToken mine = request["donors"] == null ? null : request["donors"][_state.ActorId.ToString()];
            vo.Remove("donors");
            vo["myDonationAmount"] = mine == null ? 0 : (int)mine;
            return vo;
        }

        // ActorGuildVO: the guild, its members' records, their donation requests, the applications.
        private JObject ActorGuildVO(JObject guild)
        {
            var members = new JObject();
            foreach (JProperty member in ((JObject)guild["members"]).Properties())
            {
                members[member.Name] = GuildMemberRecord(long.Parse(member.Name), guild);
            }
            var requests = new JObject();
            foreach (JProperty request in ((JObject)guild["requests"]).Properties())
            {
                requests[request.Name] = GuildDonationRequest((JObject)request.Value);
            }
            var applications = new JArray();
            foreach (JToken application in (JArray)guild["applications"])
            {
                applications.Add(new JObject
                {
                    ["id"] = application["actorId"],
                    ["applicant"] = GuildActorInfo((long)application["actorId"], null),
                    ["applyTime"] = application["applyTime"],
                });
            }
            long weekStart = Now() - (long)DateTime.UtcNow.DayOfWeek * GUILD_DAY;
            JObject guildVo = GuildVO(guild);
            guildVo["guildChests"] = GuildChests(guild);
            JProperty chest = GuildLatestChest(guild);
            return new JObject
            {
                ["guild"] = guildVo,
                ["guildChest"] = chest == null ? null : ActorGuildChest(guild, chest, _state.ActorId),
                ["members"] = members,
                ["donationRequests"] = requests,
                ["applications"] = applications,
                ["exMembers"] = new JObject(),
                ["weeklyDonationRequestTime"] = new JObject { ["min"] = weekStart + 5 * GUILD_DAY, ["max"] = weekStart + 6 * GUILD_DAY },
            };
        }

        private JObject GuildSearchResultVO(IEnumerable<JObject> guilds)
        {
            var applied = new JObject();
            foreach (JToken id in (JArray)GuildState["appliedGuildIds"])
            {
                applied[id.ToString()] = id;
            }
            return new JObject
            {
                ["guilds"] = new JArray(guilds.Select(GuildVO)),
                ["appliedGuilds"] = applied,
            };
        }

        // ActorGuildDashboard: the record, the guild (a JSON text) or, out of a guild, the guilds on offer (a JSON text).
        private JObject GuildDashboardVO()
        {
            JObject guild = MyGuildState();
            var dashboard = new JObject
            {
                ["record"] = MyGuildRecord(),
                ["configs"] = GuildState["configs"].DeepClone(),
                ["appliedGuildIds"] = GuildState["appliedGuildIds"].DeepClone(),
                ["mercenaries"] = new JArray(),
            };
            if (guild != null)
            {
                dashboard["actorGuild"] = ActorGuildVO(guild).ToString(Formatting.None);
            }
            else
            {
                dashboard["guilds"] = GuildSearchResultVO(OpenGuildStates().Where(g => (int)g["guild"]["preference"]["joinType"] != 2)).ToString(Formatting.None);
            }
            return dashboard;
        }

        private void SetActorGuildInfo(JObject guild)
        {
            _state.Actor["guild"] = guild == null ? null : GuildInfo(guild);
        }

        // The initialCall answer's guildDashboard (null without the guild's seed).
        private JToken InitialGuildDashboard()
        {
            return _state.Dashboards["guild"] == null ? JValue.CreateNull() : GuildDashboardVO();
        }

        // ---- guild commands ----

        // cmd=guildDashboard: Result<ActorGuildDashboard>.
        [GameCommand("guildDashboard")]
        private JToken GuildDashboard(NameValueCollection f)
        {
            return Result(GuildDashboardVO());
        }

        // cmd=getRandomGuildList: Result<string>, the JSON text of a GuildSearchResult of the guilds that take members.
        [GameCommand("getRandomGuildList")]
        private JToken GetRandomGuildList(NameValueCollection f)
        {
            IEnumerable<JObject> guilds = OpenGuildStates().Where(g => (int)g["guild"]["preference"]["joinType"] != 2 && g != MyGuildState());
            return Result(GuildSearchResultVO(guilds).ToString(Formatting.None));
        }

        // cmd=guildSearchByName (name, option: GuildSearchOptionVO as JSON): Result<GuildSearchResult>.
        [GameCommand("guildSearchByName")]
        private JToken GuildSearchByName(NameValueCollection f)
        {
            string name = f["name"] ?? string.Empty;
            JObject option = string.IsNullOrEmpty(f["option"]) ? new JObject() : JObject.Parse(f["option"]);
            int min = (int?)option["minMemberCount"] ?? 0;
            int max = (int?)option["maxMemberCount"] ?? int.MaxValue;
            bool joinable = (bool?)option["joinable"] ?? false;
            IEnumerable<JObject> found = OpenGuildStates().Where(g =>
            {
                int count = ((JObject)g["members"]).Count;
                return ((string)g["guild"]["name"]).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0
                    && count >= min && count <= max
                    && (!joinable || (int)g["guild"]["preference"]["joinType"] != 2);
            });
            return Result(GuildSearchResultVO(found));
        }

        // cmd=guildSearchById (guildId): Result<Guild>, null when there is none.
        [GameCommand("guildSearchById")]
        private JToken GuildSearchById(NameValueCollection f)
        {
            JObject guild = f["guildId"] == null ? null : (JObject)Guilds[f["guildId"]];
            return Result(guild == null || (bool)guild["guild"]["disbanded"] ? null : GuildVO(guild));
        }

        // cmd=getGuildMembers (guildId): Result<List<ActorGuildRecord>>.
        [GameCommand("getGuildMembers")]
        private JToken GetGuildMembers(NameValueCollection f)
        {
            JObject guild = FindGuildState(f["guildId"]);
            return Result(new JArray(((JObject)guild["members"]).Properties().Select(m => GuildMemberRecord(long.Parse(m.Name), guild))));
        }

        // cmd=createGuild (name, iconId): spends GUILD_CREATE_COST gold; the player leads the new guild. Result<ActorGuildDashboard>.
        [GameCommand("createGuild")]
        private JToken CreateGuild(NameValueCollection f)
        {
            string name = (f["name"] ?? string.Empty).Trim();
            if (name.Length == 0)
            {
                throw new ServerError(GUILD_NAME_NOT_VALID, "guild name empty");
            }
            if (OpenGuildStates().Any(g => string.Equals((string)g["guild"]["name"], name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ServerError(GUILD_NAME_NOT_VALID, "guild name taken");
            }
            if (MyGuildState() != null)
            {
                throw new ServerError(GUILD_ALREADY_IN, "already in a guild");
            }
            JObject money = (JObject)_state.Actor["money"];
            long gold = (long?)money[GUILD_GOLD.ToString()] ?? 0;
            if (gold < GUILD_CREATE_COST)
            {
                throw new ServerError(GUILD_MONEY_NOT_ENOUGH, "not enough gold");
            }
            money[GUILD_GOLD.ToString()] = gold - GUILD_CREATE_COST;
            int id = (int)GuildState["nextGuildId"];
            GuildState["nextGuildId"] = id + 1;
            long now = Now();
            var guild = new JObject
            {
                ["guild"] = new JObject
                {
                    ["id"] = id,
                    ["name"] = name,
                    ["createrId"] = _state.ActorId,
                    ["createTime"] = now,
                    ["disbanded"] = false,
                    ["freeNameChange"] = true,
                    ["preference"] = new JObject
                    {
                        ["description"] = string.Empty,
                        ["iconId"] = int.TryParse(f["iconId"], out int iconId) ? iconId : 1,
                        ["minActorLevel"] = 1,
                        ["joinType"] = 0,
                        ["region"] = "Global",
                        ["donationCap"] = -1,
                    },
                    ["lastWeekDonations"] = 0,
                    ["thisWeekDonations"] = 0,
                },
                ["members"] = new JObject { [_state.ActorId.ToString()] = new JObject { ["roleId"] = GuildLeaderRole, ["joinTime"] = now } },
                ["requests"] = new JObject(),
                ["applications"] = new JArray(),
            };
            Guilds[id.ToString()] = guild;
            JoinGuild(guild, GuildLeaderRole);
            JObject answer = Result(GuildDashboardVO());
            answer["messages"] = new JObject { ["changes"] = new JArray(new JObject { ["money"] = new JObject { [GUILD_GOLD.ToString()] = gold - GUILD_CREATE_COST } }) };
            return answer;
        }

        private int GuildLeaderRole
        {
            get { return (int)GuildState["leaderRoleId"]; }
        }

        private void JoinGuild(JObject guild, int roleId)
        {
            long now = Now();
            guild["members"][_state.ActorId.ToString()] = new JObject { ["roleId"] = roleId, ["joinTime"] = now };
            JObject record = (JObject)GuildState["record"];
            record["lastJoinTime"] = now;
            record["nextDonationRequestTime"] = 0;
            ((JArray)GuildState["appliedGuildIds"]).Clear();
            SetActorGuildInfo(guild);
        }

        // cmd=applyGuild (guildId): an open guild (joinType 0) takes the player at once (status 1, with the guild), one that asks
        // (joinType 1) records the application (status 0). Result<ApplyGuildResult>.
        [GameCommand("applyGuild")]
        private JToken ApplyGuild(NameValueCollection f)
        {
            if (MyGuildState() != null)
            {
                throw new ServerError(GUILD_ALREADY_IN, "already in a guild");
            }
            JObject guild = FindGuildState(f["guildId"]);
            JObject preference = (JObject)guild["guild"]["preference"];
            if ((int)preference["joinType"] == 2 || (int)_state.Actor["level"] < (int)preference["minActorLevel"])
            {
                throw new ServerError(GUILD_CLOSED, "guild does not take the player");
            }
            if ((int)preference["joinType"] == 0)
            {
                JoinGuild(guild, 1);
                return Result(new JObject
                {
                    ["status"] = 1,
                    ["actorGuild"] = ActorGuildVO(guild).ToString(Formatting.None),
                    ["guildRecord"] = MyGuildRecord(),
                });
            }
            JArray applications = (JArray)guild["applications"];
            if (!applications.Any(a => (long)a["actorId"] == _state.ActorId))
            {
                applications.Add(new JObject { ["actorId"] = _state.ActorId, ["applyTime"] = Now() });
            }
            JArray applied = (JArray)GuildState["appliedGuildIds"];
            if (!applied.Any(id => (int)id == (int)guild["guild"]["id"]))
            {
                applied.Add(guild["guild"]["id"]);
            }
            return Result(new JObject { ["status"] = 0 });
        }

        // cmd=leaveGuild: the player leaves; a guild left empty is disbanded, a leader's place goes to the longest member. Result<bool>.
        [GameCommand("leaveGuild")]
        private JToken LeaveGuild(NameValueCollection f)
        {
            JObject guild = RequireMyGuildState();
            JObject members = (JObject)guild["members"];
            bool leader = (int)members[_state.ActorId.ToString()]["roleId"] == GuildLeaderRole;
            members.Remove(_state.ActorId.ToString());
            ((JObject)guild["requests"]).Remove(_state.ActorId.ToString());
            if (members.Count == 0)
            {
                guild["guild"]["disbanded"] = true;
            }
            else if (leader)
            {
                members.Properties().OrderBy(m => (long)m.Value["joinTime"]).First().Value["roleId"] = GuildLeaderRole;
            }
            GuildState["record"]["lastLeaveTime"] = Now();
            SetActorGuildInfo(null);
            return Result(true);
        }

        // cmd=disbandGuild: the leader, alone in the guild, disbands it. Result<bool>.
        [GameCommand("disbandGuild")]
        private JToken DisbandGuild(NameValueCollection f)
        {
            JObject guild = RequireMyGuildState();
            if (((JObject)guild["members"]).Count > 1)
            {
                throw new ServerError(GUILD_CLOSED, "the guild has other members");
            }
            return LeaveGuild(f);
        }

        // cmd=requestDonation (mercenaryId): the player asks the guild for cards of a hero he owns, once per interval.
        // Result<ActorGuildDonationResult>.
        [GameCommand("requestDonation")]
        private JToken RequestDonation(NameValueCollection f)
        {
            JObject guild = RequireMyGuildState();
            JObject record = (JObject)GuildState["record"];
            long now = Now();
            if ((long)record["nextDonationRequestTime"] > now)
            {
                throw new ServerError(GUILD_REQUEST_NOT_VALID, "the next request is not due");
            }
            JToken mercenary = _state.Actor["mercenaries"][f["mercenaryId"] ?? string.Empty];
            JToken config = mercenary == null ? null : GuildState["configs"][GuildMercenaryRarity((int)mercenary["mercenaryId"]).ToString()];
            if (config == null)
            {
                throw new ServerError(GUILD_REQUEST_NOT_VALID, "no request for mercenary " + f["mercenaryId"]);
            }
            var request = new JObject
            {
                ["actorId"] = _state.ActorId,
                ["mercenaryId"] = mercenary["mercenaryId"],
                ["requestAmount"] = config["requestAmount"],
                ["receivedAmount"] = 0,
                ["requestTime"] = now,
                ["donors"] = new JObject(),
            };
            guild["requests"][_state.ActorId.ToString()] = request;
            record["nextDonationRequestTime"] = now + GUILD_REQUEST_INTERVAL;
            record["weeklyRequest"] = (int)record["weeklyRequest"] + 1;
            return Result(new JObject { ["request"] = GuildDonationRequest(request).ToString(Formatting.None), ["record"] = MyGuildRecord() });
        }

        // cmd=donateMercenary (requesterId, mercenaryId, amount): gives cards of the player's own to a member's request; the
        // player earns gold and guild points. Refused without the cards. Result<ActorGuildDonationResult> with the actor's changes.
        [GameCommand("donateMercenary")]
        private JToken DonateMercenary(NameValueCollection f)
        {
            JObject guild = RequireMyGuildState();
            JObject request = f["requesterId"] == null ? null : (JObject)guild["requests"][f["requesterId"]];
            int amount = int.TryParse(f["amount"], out amount) ? amount : 0;
            if (request == null || f["requesterId"] == _state.ActorId.ToString() || (string)request["mercenaryId"] != f["mercenaryId"] || amount <= 0
                || (int)request["receivedAmount"] + amount > (int)request["requestAmount"])
            {
                throw new ServerError(GUILD_DONATION_NOT_VALID, "no such request to donate to");
            }
            JObject mercenary = (JObject)_state.Actor["mercenaries"][f["mercenaryId"]];
            if (mercenary == null || (int)mercenary["amount"] < amount)
            {
                throw new ServerError(GUILD_NO_CARD, "not enough cards of mercenary " + f["mercenaryId"]);
            }
            int rarity = GuildMercenaryRarity((int)mercenary["mercenaryId"]);
            JObject donors = (JObject)request["donors"];
            int mine = donors[_state.ActorId.ToString()] == null ? 0 : (int)donors[_state.ActorId.ToString()];
            if (mine + amount > (int)GuildState["configs"][rarity.ToString()]["donationLimit"])
            {
                throw new ServerError(GUILD_DONATION_NOT_VALID, "donation limit reached");
            }
            donors[_state.ActorId.ToString()] = mine + amount;
            request["receivedAmount"] = (int)request["receivedAmount"] + amount;
            mercenary["amount"] = (int)mercenary["amount"] - amount;
            JObject money = (JObject)_state.Actor["money"];
            long gold = ((long?)money[GUILD_GOLD.ToString()] ?? 0) + GUILD_DONATION_GOLD[rarity] * amount;
            money[GUILD_GOLD.ToString()] = gold;
            _state.Actor["guildPoints"] = (int)_state.Actor["guildPoints"] + GUILD_DONATION_POINTS[rarity] * amount;
            JObject record = (JObject)GuildState["record"];
            foreach (string key in new[] { "dailyDonation", "weeklyDonation", "totalDonation" })
            {
                record[key] = (int)record[key] + amount;
            }
            record["lastDonationTime"] = Now();
            guild["guild"]["thisWeekDonations"] = (int)guild["guild"]["thisWeekDonations"] + amount;
            JObject myRecord = MyGuildRecord();
            JObject answer = Result(new JObject { ["request"] = GuildDonationRequest(request).ToString(Formatting.None), ["record"] = myRecord });
            answer["messages"] = new JObject
            {
                ["changes"] = new JArray(new JObject
                {
                    ["money"] = new JObject { [GUILD_GOLD.ToString()] = gold },
                    ["mercenaries"] = new JObject { [f["mercenaryId"]] = mercenary.DeepClone() },
                    ["guildRecord"] = myRecord,
                }),
            };
            return answer;
        }

        // The rarity of a mercenary, from the seed's table of the config database's mercenary rows.
        private int GuildMercenaryRarity(int mercenaryId)
        {
            JToken rarity = GuildState["mercenaryRarity"][mercenaryId.ToString()];
            return rarity == null ? 1 : (int)rarity;
        }

        // ---- guild chat: cmd=sendGuildTalk and the broker's poll at B/mbroker/poll/guild.<id> ----

        // The messages of each topic, started from the seed's "chat" (sender actor id, text, minutes ago).
        private Dictionary<string, List<JObject>> GuildChat()
        {
            if (_guildChat == null)
            {
                _guildChat = new Dictionary<string, List<JObject>>();
                long now = Now();
                foreach (JProperty topic in ((JObject)_state.Dashboards["guild"]["chat"]).Properties())
                {
                    foreach (JToken line in (JArray)topic.Value)
                    {
                        JObject sender = (JObject)_state.Dashboards["guild"]["actors"][line["from"].ToString()];
                        AddGuildMessage(topic.Name, (long)line["from"], sender, (string)line["text"], now - (long)line["minutesAgo"] * 60000);
                    }
                }
            }
            return _guildChat;
        }

        // A chat Message: its txt is the MessageDetail the chat shows (type 0: chat; data: MessageChat; sender: ActorInfoVO).
        private void AddGuildMessage(string topic, long senderId, JToken sender, string text, long time)
        {
            var senderInfo = new JObject
            {
                ["id"] = senderId,
                ["name"] = sender["name"],
                ["level"] = sender["level"],
                ["face"] = sender["faceId"] ?? sender["face"],
                ["title"] = sender["titleId"] ?? sender["title"],
                ["country"] = sender["country"],
            };
            var detail = new JObject
            {
                ["type"] = 0,
                ["sendTime"] = time,
                ["data"] = new JObject { ["data"] = text }.ToString(Formatting.None),
                ["sender"] = senderInfo.ToString(Formatting.None),
            };
            List<JObject> messages;
            if (!_guildChat.TryGetValue(topic, out messages))
            {
                messages = _guildChat[topic] = new List<JObject>();
            }
            messages.Add(new JObject
            {
                ["id"] = ++_lastGuildMessageId,
                ["sender"] = senderId.ToString(),
                ["txt"] = detail.ToString(Formatting.None),
                ["time"] = time,
                ["type"] = 0,
                ["receiver"] = topic,
            });
        }

        // cmd=sendGuildTalk (message): posts the player's text to the guild's topic and wakes its polls. Result<bool>.
        [GameCommand("sendGuildTalk")]
        private JToken SendGuildTalk(NameValueCollection f)
        {
            JObject guild = RequireMyGuildState();
            string text = f["message"] ?? string.Empty;
            if (text.Trim().Length == 0)
            {
                throw new ServerError(GUILD_REQUEST_NOT_VALID, "empty message");
            }
            JObject sender = GuildActorInfo(_state.ActorId, guild);
            string topic = "guild." + guild["guild"]["id"];
            lock (_guildChatLock)
            {
                GuildChat();
                AddGuildMessage(topic, _state.ActorId, sender, text, Math.Max(Now(), LastGuildMessageTime(topic) + 1));
                Monitor.PulseAll(_guildChatLock);
            }
            return Result(true);
        }

        private long LastGuildMessageTime(string topic)
        {
            List<JObject> messages;
            return _guildChat.TryGetValue(topic, out messages) && messages.Count > 0 ? (long)messages[messages.Count - 1]["time"] : 0;
        }

        // B/mbroker/poll/<topic> (uid, topic, time): the topic's messages after time (a JSON array of Message), waiting up to
        // MBROKER_POLL_WAIT_MS for one when there are none yet; an error body for an unknown poller. Answered outside the server's lock,
        // so other requests go on meanwhile.
        public JToken PollMessages(string path, NameValueCollection f)
        {
            string topic = path.Substring(path.LastIndexOf('/') + 1);
            if (f["uid"] != _state.ActorId.ToString())
            {
                return new JObject { ["error"] = new JObject { ["errorCode"] = GUILD_NOT_IN, ["errorMessage"] = "unknown poller " + f["uid"] } };
            }
            long since = long.TryParse(f["time"], out since) ? since : 0;
            DateTime until = DateTime.UtcNow.AddMilliseconds(MBROKER_POLL_WAIT_MS);
            lock (_guildChatLock)
            {
                while (true)
                {
                    List<JObject> messages;
                    var found = new JArray();
                    if (GuildChat().TryGetValue(topic, out messages))
                    {
                        foreach (JObject message in messages.Where(m => (long)m["time"] > since))
                        {
                            found.Add(message.DeepClone());
                        }
                    }
                    TimeSpan left = until - DateTime.UtcNow;
                    if (found.Count > 0 || left <= TimeSpan.Zero)
                    {
                        return found;
                    }
                    Monitor.Wait(_guildChatLock, left);
                }
            }
        }

        // ---- guild expedition (the guild boss season) ----

        private JObject ExpeditionState
        {
            get { return (JObject)GuildState["expedition"]; }
        }

        // The season with its boss(es): seed times are offsets in days from now (the season began a day ago).
        private JObject ExpeditionSeason()
        {
            JObject seed = (JObject)ExpeditionState["season"];
            long start = (long)GuildState["startTime"];
            JObject season = (JObject)seed.DeepClone();
            season["viewTime"] = start + (long)((double)seed["viewDays"] * GUILD_DAY);
            season["beginTime"] = start + (long)((double)seed["beginDays"] * GUILD_DAY);
            season["endTime"] = start + (long)((double)seed["endDays"] * GUILD_DAY);
            foreach (string key in new[] { "viewDays", "beginDays", "endDays" })
            {
                season.Remove(key);
            }
            foreach (JProperty boss in ((JObject)season["bosses"]).Properties())
            {
                boss.Value["seasonId"] = season["id"];
                boss.Value["beginTime"] = start + (long)((double)boss.Value["beginDays"] * GUILD_DAY);
                ((JObject)boss.Value).Remove("beginDays");
            }
            return season;
        }

        // GuildExpeditionSeasonRecord of a guild: its points, and its members ranked by their credit.
        private JObject ExpeditionSeasonRecord(JObject guild)
        {
            JObject season = ExpeditionSeason();
            string guildId = guild["guild"]["id"].ToString();
            var entries = new List<JObject>();
            foreach (JProperty member in ((JObject)guild["members"]).Properties())
            {
                long actorId = long.Parse(member.Name);
                JToken credit = actorId == _state.ActorId ? ExpeditionState["record"] : ExpeditionState["memberCredits"][member.Name];
                JObject info = GuildActorInfo(actorId, null);
                entries.Add(new JObject
                {
                    ["actor"] = new JObject
                    {
                        ["id"] = actorId,
                        ["name"] = info["name"],
                        ["level"] = info["level"],
                        ["face"] = info["faceId"],
                        ["title"] = info["titleId"],
                        ["country"] = info["country"],
                        ["guild"] = GuildInfo(guild),
                    },
                    ["credit"] = credit == null ? 0 : (int)credit["credit"],
                    ["passedDifficulty"] = credit == null ? 0 : (int)credit["passedDifficulty"],
                    ["topTeam"] = credit == null || credit["topTeam"] == null ? new JObject { ["team"] = new JArray(), ["credit"] = 0 } : credit["topTeam"].DeepClone(),
                });
            }
            var rankings = new JObject();
            int rank = 0;
            foreach (JObject entry in entries.OrderByDescending(e => (int)e["credit"]))
            {
                entry["ranking"] = ++rank;
                rankings[entry["actor"]["id"].ToString()] = entry;
            }
            JToken points = ExpeditionState["guildPoints"][guildId];
            long now = Now();
            return new JObject
            {
                ["guildId"] = guild["guild"]["id"],
                ["season"] = season,
                ["points"] = points == null ? 0 : (int)points,
                ["status"] = now < (long)season["beginTime"] ? 0 : now < (long)season["endTime"] ? 1 : 3,
                ["rankings"] = rankings,
            };
        }

        // cmd=getGuildExpeditionDashboard: Result<ActorGuildExpeditionDashboard>; the player's season record in his guild.
        [GameCommand("getGuildExpeditionDashboard")]
        private JToken GetGuildExpeditionDashboard(NameValueCollection f)
        {
            JObject guild = MyGuildState();
            if (guild == null)
            {
                return Result(new JObject());
            }
            JObject seasonRecord = ExpeditionSeasonRecord(guild);
            JObject actorSeason = (JObject)ExpeditionState["record"].DeepClone();
            actorSeason["guildId"] = guild["guild"]["id"];
            actorSeason["season"] = seasonRecord;
            actorSeason["status"] = ExpeditionActorStatus(seasonRecord);
            actorSeason["topTeam"] = seasonRecord["rankings"][_state.ActorId.ToString()]["topTeam"].DeepClone();
            return Result(new JObject { ["currentSeason"] = seasonRecord.DeepClone(), ["actorSeason"] = actorSeason });
        }

        // cmd=getGuildExpeditionSeasonRankings (seasonId): Result<GuildExpeditionSeasonRankingResultVO>, the guilds by points.
        [GameCommand("getGuildExpeditionSeasonRankings")]
        private JToken GetGuildExpeditionSeasonRankings(NameValueCollection f)
        {
            int seasonId = (int)ExpeditionState["season"]["id"];
            if (f["seasonId"] != seasonId.ToString())
            {
                throw new ServerError(GUILD_NOT_FOUND, "no season " + f["seasonId"]);
            }
            var rankings = new JArray();
            int rank = 0;
            foreach (JObject guild in OpenGuildStates().OrderByDescending(g => (int?)ExpeditionState["guildPoints"][g["guild"]["id"].ToString()] ?? 0))
            {
                rankings.Add(new JObject
                {
                    ["guild"] = GuildInfo(guild),
                    ["points"] = (int?)ExpeditionState["guildPoints"][guild["guild"]["id"].ToString()] ?? 0,
                    ["ranking"] = ++rank,
                });
            }
            JObject mine = MyGuildState();
            JToken myRank = mine == null ? null : rankings.FirstOrDefault(r => (int)r["guild"]["id"] == (int)mine["guild"]["id"]);
            return Result(new JObject
            {
                ["seasonId"] = seasonId,
                ["ranking"] = myRank == null ? 0 : (int)myRank["ranking"],
                ["rankings"] = rankings,
            });
        }

        // cmd=finishGuildExpeditionCombat (combatId, report): the report of a boss battle opened by startCombat on one of the
        // season's boss sites. A battle spends a ticket; its credit (the difficulty when won, the damage dealt, the rounds
        // left and the heroes alive) joins the player's season credit and the guild's points; a win marks the difficulty
        // passed. Result<FinishGuildExpeditionCombatResult>: the statistic and the new dashboard.
        [GameCommand("finishGuildExpeditionCombat")]
        private JToken FinishGuildExpeditionCombat(NameValueCollection f)
        {
            JObject guild = RequireMyGuildState();
            long combatId;
            int siteId;
            if (!long.TryParse(f["combatId"], out combatId) || !_openCombats.TryGetValue(combatId, out siteId))
            {
                throw new ServerError(NO_SUCH_COMBAT, "no battle " + f["combatId"]);
            }
            JProperty difficulty = ((JObject)ExpeditionState["season"]["bosses"]).Properties()
                .SelectMany(b => ((JObject)b.Value["sites"]).Properties()).FirstOrDefault(s => (int)s.Value == siteId);
            if (difficulty == null)
            {
                throw new ServerError(NO_SUCH_COMBAT, "battle " + combatId + " is not a boss battle");
            }
            JObject record = (JObject)ExpeditionState["record"];
            if ((int)record["combatCount"] >= (int)record["bonusChance"])
            {
                throw new ServerError(GUILD_REQUEST_NOT_VALID, "no ticket left");
            }
            JObject status;
            try
            {
                status = JObject.Parse(f["report"] ?? string.Empty)["combatStatus"] as JObject;
            }
            catch (JsonException)
            {
                throw new ServerError(BAD_REPORT, "the report is not JSON");
            }
            if (status == null || !(bool)status["over"])
            {
                throw new ServerError(BAD_REPORT, "the battle of the report is not over");
            }
            _openCombats.Remove(combatId);

            bool won = (int)status["status"] == 1;
            int level = int.Parse(difficulty.Name);
            int damage = ((JArray)status["defenseTeam"]).Sum(r => Math.Max(0, (int)r["maxHp"] - (int)r["hp"]));
            int alive = ((JArray)status["attackTeam"]).Count(r => (int)r["hp"] > 0);
            var statistic = new JObject
            {
                ["difficultyCredit"] = won ? level * 50 : 0,
                ["damageCredit"] = damage / 10,
                ["roundCredit"] = won ? Math.Max(0, 20 - (int)status["roundUsed"]) * 5 : 0,
                ["survivalCredit"] = won ? alive * 20 : 0,
            };
            int total = statistic.Properties().Sum(p => (int)p.Value);
            statistic["totalCredit"] = total;
            statistic["guildExpeditionPoints"] = total;

            record["combatCount"] = (int)record["combatCount"] + 1;
            record["credit"] = (int)record["credit"] + total;
            ExpeditionTopTeam(status, total);
            if (won)
            {
                record["passedDifficulty"] = Math.Max((int)record["passedDifficulty"], level);
            }
            string guildId = guild["guild"]["id"].ToString();
            ExpeditionState["guildPoints"][guildId] = ((int?)ExpeditionState["guildPoints"][guildId] ?? 0) + total;
            return Result(new JObject
            {
                ["code"] = 0,
                ["dashboard"] = GetGuildExpeditionDashboard(f)["result"],
                ["statistic"] = statistic,
            });
        }

        // ---- friendly battles between the guild's members ----

        private JObject FriendlyState
        {
            get { return (JObject)GuildState["friendly"]; }
        }

        // RaceActor of a member, as the matches carry it.
        private JObject FriendlyRaceActor(long actorId, JObject guild)
        {
            JObject info = GuildActorInfo(actorId, null);
            return new JObject
            {
                ["id"] = actorId.ToString(),
                ["name"] = info["name"],
                ["level"] = info["level"],
                ["face"] = info["faceId"],
                ["title"] = info["titleId"],
                ["guildId"] = guild["guild"]["id"].ToString(),
                ["guildName"] = guild["guild"]["name"],
                ["guildIcon"] = guild["guild"]["preference"]["iconId"].ToString(),
                ["country"] = info["country"],
                ["serverId"] = _state.Account["server"]["id"].ToString(),
                ["serverName"] = _state.Account["server"]["name"],
                ["score"] = (int)(double)info["pvpLadderScores"],
            };
        }

        // The guild's open matches (GuildFriendlyBattleMatch), made from the state's "matches" (starter id, subtype, activity).
        private JArray FriendlyMatches(JObject guild)
        {
            var matches = new JArray();
            foreach (JObject match in ((JArray)FriendlyState["matches"]).Cast<JObject>())
            {
                if ((string)match["guildId"] != guild["guild"]["id"].ToString())
                {
                    continue;
                }
                long time = (long?)match["time"] ?? 0;
                if (time == 0)
                {
                    match["time"] = time = (long)GuildState["startTime"] - 600000;
                }
                matches.Add(new JObject
                {
                    ["time"] = time,
                    ["requestTime"] = time,
                    ["subtype"] = match["subtype"],
                    ["activityId"] = match["activityId"],
                    ["mapId"] = match["siteId"],
                    ["actor"] = FriendlyRaceActor((long)match["actorId"], guild),
                    ["status"] = 0,
                });
            }
            return matches;
        }

        private JObject FriendlyDuel(string subtype, string activityId)
        {
            JObject duel = ((JArray)FriendlyState["availableDuels"]).Cast<JObject>().FirstOrDefault(d => d["subtype"].ToString() == subtype
                && (string)d["activityId"] == (activityId ?? string.Empty));
            if (duel == null)
            {
                throw new ServerError(GUILD_REQUEST_NOT_VALID, "no friendly battle mode " + subtype + " " + activityId);
            }
            return duel;
        }

        // A team sent as CombatForm JSON: at least one of the player's heroes.
        private bool FriendlyFormValid(string form)
        {
            if (string.IsNullOrEmpty(form))
            {
                return false;
            }
            JArray units = JObject.Parse(form)["form"] as JArray;
            return units != null && units.Count > 0 && units.All(u => _state.Actor["mercenaries"][u["mercenaryId"].ToString()] != null);
        }

        // cmd=guildFriendlyBattleDashboard: Result<GuildFriendlyBattleDashboard>: the modes, the open matches, the finished battles.
        [GameCommand("guildFriendlyBattleDashboard")]
        private JToken GuildFriendlyBattleDashboard(NameValueCollection f)
        {
            JObject guild = RequireMyGuildState();
            return Result(new JObject
            {
                ["pvpEvents"] = new JObject(),
                ["availableDuels"] = FriendlyState["availableDuels"].DeepClone(),
                ["matches"] = FriendlyMatches(guild),
                ["finishedCombats"] = new JArray(((JArray)FriendlyState["finished"]).Where(r => (string)r["guildId"] == guild["guild"]["id"].ToString()).Select(r => r["result"].DeepClone())),
            });
        }

        // cmd=startGuildFriendlyMatch (subtype, activityId, siteId, form): the player opens a match in his guild and waits for a
        // member to accept; the match is pushed to the guild. Result<GuildFriendlyBattleMatchResult> (pvpMatch code 0, no battle yet).
        [GameCommand("startGuildFriendlyMatch")]
        private JToken StartGuildFriendlyMatch(NameValueCollection f)
        {
            JObject guild = RequireMyGuildState();
            JObject duel = FriendlyDuel(f["subtype"], f["activityId"]);
            if (!FriendlyFormValid(f["form"]))
            {
                throw new ServerError(GUILD_REQUEST_NOT_VALID, "no team");
            }
            JArray matches = (JArray)FriendlyState["matches"];
            if (matches.Any(m => (long)m["actorId"] == _state.ActorId))
            {
                throw new ServerError(GUILD_REQUEST_NOT_VALID, "a match is open already");
            }
            var match = new JObject
            {
                ["actorId"] = _state.ActorId,
                ["guildId"] = guild["guild"]["id"].ToString(),
                ["subtype"] = duel["subtype"],
                ["activityId"] = duel["activityId"],
                ["siteId"] = duel["siteId"],
                ["form"] = f["form"],
                ["time"] = Now(),
            };
            matches.Add(match);
            JObject friendlyMatch = (JObject)FriendlyMatches(guild).Last;
            PushFriendlyBattleAction(_state.ActorId, GuildActorEventMsgType.JOIN_FRIENDLY_MATCH, friendlyMatch.ToString(Formatting.None));
            return Result(new JObject
            {
                ["pvpMatch"] = new JObject { ["code"] = 0 },
                ["friendlyMatch"] = friendlyMatch,
                ["siteId"] = duel["siteId"],
            });
        }

        // cmd=guildFriendlyBattleKeepAlive (subtype, activityId): the player's open match is still waited for; an online
        // member of the seed's "takers" (his team) with no match of his own takes it up, and the game's beginning is pushed
        // to the player over the message channel. Result<GuildFriendlyBattleMatchKeepAlive> (code 0; 40013 when he has none open).
        [GameCommand("guildFriendlyBattleKeepAlive")]
        private JToken GuildFriendlyBattleKeepAlive(NameValueCollection f)
        {
            JObject guild = RequireMyGuildState();
            JObject open = ((JArray)FriendlyState["matches"]).Cast<JObject>().FirstOrDefault(m => (long)m["actorId"] == _state.ActorId
                && m["subtype"].ToString() == f["subtype"] && (string)m["activityId"] == (f["activityId"] ?? string.Empty));
            JProperty taker = open == null ? null : ((JObject)FriendlyState["takers"]).Properties().FirstOrDefault(t => guild["members"][t.Name] != null
                && (bool)GuildState["actors"][t.Name]["online"] && !((JArray)FriendlyState["matches"]).Any(m => m["actorId"].ToString() == t.Name));
            if (taker != null)
            {
                PushFriendlyBattleAction(long.Parse(taker.Name), GuildActorEventMsgType.FINISH_FRIENDLY_MATCH, FriendlyGameBegins(guild, open, long.Parse(taker.Name), (string)taker.Value).ToString(Formatting.None));
            }
            return Result(new JObject { ["code"] = open != null ? 0 : 40013 });
        }

        // cmd=cancelGuildFriendlyMatch: closes the player's open match (its end pushed to the guild). Result<CancelPVPMatch> (code 0;
        // 40013 when none was open).
        [GameCommand("cancelGuildFriendlyMatch")]
        private JToken CancelGuildFriendlyMatch(NameValueCollection f)
        {
            RequireMyGuildState();
            JArray matches = (JArray)FriendlyState["matches"];
            JToken mine = matches.FirstOrDefault(m => (long)m["actorId"] == _state.ActorId);
            if (mine != null)
            {
                mine.Remove();
                PushFriendlyBattleAction(_state.ActorId, GuildActorEventMsgType.CANCEL_FRIENDLY_MATCH, _state.ActorId.ToString());
            }
            return Result(new JObject { ["code"] = mine != null ? 0 : 40013 });
        }

        // cmd=acceptGuildFriendlyMatch (startId, subtype, activityId, siteId, form): the player takes up a member's open match;
        // the match closes and a game begins: Result<GuildFriendlyBattleMatchResult> with the pvp match (code 0, the game, both
        // sides and their teams) that the battle is fought from. 40013 when the match is gone.
        [GameCommand("acceptGuildFriendlyMatch")]
        private JToken AcceptGuildFriendlyMatch(NameValueCollection f)
        {
            JObject guild = RequireMyGuildState();
            JArray matches = (JArray)FriendlyState["matches"];
            JObject match = matches.Cast<JObject>().FirstOrDefault(m => m["actorId"].ToString() == f["startId"] && (string)m["guildId"] == guild["guild"]["id"].ToString()
                && m["subtype"].ToString() == f["subtype"] && (string)m["activityId"] == (f["activityId"] ?? string.Empty));
            if (match == null || (long)match["actorId"] == _state.ActorId)
            {
                return Result(new JObject { ["pvpMatch"] = new JObject { ["code"] = 40013 } });
            }
            if (!FriendlyFormValid(f["form"]))
            {
                throw new ServerError(GUILD_REQUEST_NOT_VALID, "no team");
            }
            return Result(FriendlyGameBegins(guild, match, _state.ActorId, f["form"]));
        }

        // A member (attacker, with his team) takes up an open match: the match closes and a game begins between the two.
        // GuildFriendlyBattleMatchResult with the pvp match (code 0, the game, both sides and their teams).
        private JObject FriendlyGameBegins(JObject guild, JObject match, long attackerId, string attackerForm)
        {
            JObject friendlyMatch = (JObject)FriendlyMatches(guild).First(m => (string)m["actor"]["id"] == match["actorId"].ToString());
            match.Remove();
            int gameNumber = (int)FriendlyState["nextGameId"];
            FriendlyState["nextGameId"] = gameNumber + 1;
            var game = new JObject { ["id"] = gameNumber.ToString(), ["type"] = 3, ["subtype"] = match["subtype"], ["activityId"] = match["activityId"] };
            JObject attacker = FriendlyRaceActor(attackerId, guild);
            JObject defender = FriendlyRaceActor((long)match["actorId"], guild);
            long now = Now();
            FriendlyState["games"][gameNumber.ToString()] = new JObject
            {
                ["guildId"] = guild["guild"]["id"].ToString(),
                ["game"] = game.DeepClone(),
                ["attacker"] = attacker.DeepClone(),
                ["defender"] = defender.DeepClone(),
            };
            friendlyMatch["opponentInfo"] = attacker.DeepClone();
            friendlyMatch["game"] = game.DeepClone();
            friendlyMatch["status"] = 1;
            return new JObject
            {
                ["pvpMatch"] = new JObject
                {
                    ["code"] = 0,
                    ["game"] = game,
                    ["preparableTime"] = now,
                    ["createTime"] = now,
                    ["battleMapId"] = match["siteId"],
                    ["attacker"] = attacker,
                    ["defender"] = defender,
                    ["attackerTeam"] = FriendlyTeam(attackerId, attacker, attackerForm),
                    ["defenderTeam"] = FriendlyTeam((long)match["actorId"], defender, (string)match["form"]),
                    ["rands"] = new JArray(0.25, 0.5, 0.75),
                },
                ["combatGame"] = new JObject { ["game"] = game.DeepClone() },
                ["friendlyMatch"] = friendlyMatch,
                ["siteId"] = match["siteId"],
            };
        }

        // CombatInitPvpTeamVO (as JSON text) of a side, from the CombatForm it sent: its heroes (the player's at the levels he
        // has) and "id|x|y;…" formation.
        private string FriendlyTeam(long actorId, JObject raceActor, string form)
        {
            var members = new JArray();
            var places = new List<string>();
            foreach (JToken unit in (JArray)JObject.Parse(form)["form"])
            {
                members.Add(new JObject { ["prototypeId"] = unit["mercenaryId"], ["level"] = actorId == _state.ActorId ? _state.Actor["mercenaries"][unit["mercenaryId"].ToString()]["level"] : unit["level"] });
                places.Add(unit["mercenaryId"] + "|" + unit["x"] + "|" + unit["y"]);
            }
            return new JObject
            {
                ["actorId"] = actorId,
                ["displayName"] = raceActor["name"],
                ["members"] = members,
                ["formation"] = string.Join(";", places),
                ["reserveMembers"] = new JArray(),
            }.ToString(Formatting.None);
        }

        // The start of an accepted friendly game's battle: the client sends it as cmd=ladderCombatStartLow (initData with the
        // gameId), part J's command, which hands the friendly games here. CombatPvpClientDataVO of a game the player plays
        // in, or null when the game is no friendly game of his.
        private JObject FriendlyCombatStart(string gameId)
        {
            JObject game = gameId == null || GuildState["friendly"] == null ? null : FriendlyState["games"][gameId] as JObject;
            if (game == null || ((string)game["attacker"]["id"] != _state.ActorId.ToString() && (string)game["defender"]["id"] != _state.ActorId.ToString()))
            {
                return null;
            }
            return PvpCombatClientData();
        }

        // cmd=finishGuildFriendlyCombat (subtype, activityId, gameId): the game ends; it joins the guild's finished battles.
        // Result<bool>.
        [GameCommand("finishGuildFriendlyCombat")]
        private JToken FinishGuildFriendlyCombat(NameValueCollection f)
        {
            RequireMyGuildState();
            JObject games = (JObject)FriendlyState["games"];
            JObject game = f["gameId"] == null ? null : (JObject)games[f["gameId"]];
            if (game == null)
            {
                throw new ServerError(GUILD_REQUEST_NOT_VALID, "no game " + f["gameId"]);
            }
            games.Remove(f["gameId"]);
            JObject summary = PvpSummary(f["gameId"]);
            ((JArray)FriendlyState["finished"]).Add(new JObject
            {
                ["guildId"] = game["guildId"],
                ["result"] = new JObject
                {
                    ["gameId"] = f["gameId"],
                    ["time"] = Now(),
                    ["subtype"] = game["game"]["subtype"],
                    ["activityId"] = game["game"]["activityId"],
                    ["attacker"] = game["attacker"],
                    ["defender"] = game["defender"],
                    ["winnerId"] = summary["winnerId"],
                    ["attackerTeam"] = summary["attackerTeam"],
                    ["defenderTeam"] = summary["defenderTeam"],
                    ["combatStatistic"] = summary["combatStatistic"],
                },
            });
            return Result(true);
        }
    }
}
