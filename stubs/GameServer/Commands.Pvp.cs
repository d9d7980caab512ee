// Stand-in for the game's servers: player against player (ranked ladder, arena, mine arena, replays and the video wall).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Jint;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal partial class Commands
    {
        // The answer codes the player-against-player screens check.
        public const int ARENA_NO_TICKET = 7001;
        public const int ARENA_IN_COOL_DOWN = 7002;
        public const int ARENA_CHEST_NOT_READY = 7003;
        public const int PVP_NOT_ENOUGH_MONEY = 2002;
        public const int MINE_NO_CHEST = 7101;
        public const int REPLAY_NOT_FOUND = 7201;
        public const int LADDER_NO_FORM = 7301;
        public const int LADDER_NO_CHEST = 7302;

        // PvpErrorCode of the ladder's match answers.
        private const int PVP_OK = 0;
        private const int PVP_MATCH_NOT_EXISTS = 40003;
        private const int PVP_IN_COMBAT = 40004;

        private const int COMBAT_TYPE_ARENA = 1;
        private const int COMBAT_TYPE_PVP_LADDER_BASIC = 2;
        private const int COMBAT_TYPE_WEEKLY_EVENT = 4;
        private const int PVP_CRYSTAL = 92;
        private const int PVP_GOLD = 91;
        private const long PVP_ARENA_CD_TIME = 10 * 60 * 1000;
        private const long PVP_ARENA_RESET_CD_COST = 10;
        private static readonly int[] PvpArenaTicketCosts = { 10, 20, 40 };

        private long _nextGameId = 100000;
        private readonly HashSet<long> _likedReplays = new HashSet<long>();
        private int _arenaRivalDraw;

        // ---- ranked ladder ----

        private JObject LadderState
        {
            get { return (JObject)_state.Initial["pvpDashboard"]; }
        }

        // cmd=pvpLadderDashboard: Result<ActorPvpLadderDashboard>.
        [GameCommand("pvpLadderDashboard")]
        private JToken PvpLadderDashboard(NameValueCollection f)
        {
            return Result(LadderState.DeepClone());
        }

        // cmd=basicMatch (siteId, form): matches the player's form with the seeded rival and opens the game.
        // Answers Result<PvpLadderMatchResult>; a game still open is answered with IN_COMBAT and that game.
        [GameCommand("basicMatch")]
        private JToken BasicMatch(NameValueCollection f)
        {
            JObject dashboard = LadderState;
            int siteId = int.TryParse(f["siteId"], out int site) && site > 0 ? site : (int)dashboard["siteId"];
            return PvpMatch(dashboard, COMBAT_TYPE_PVP_LADDER_BASIC, dashboard["currentSeason"]["id"].ToString(), siteId, f["form"]);
        }

        // Matches the form with the seeded rival and opens a game of the type on the dashboard (its combatGame) on the
        // site's battlefield. Answers Result<PvpLadderMatchResult>; a game still open is answered with IN_COMBAT and that game.
        private JToken PvpMatch(JObject dashboard, int type, string activityId, int siteId, string formText)
        {
            JToken open = dashboard["combatGame"];
            if (open != null && open.Type == JTokenType.Object)
            {
                return Result(new JObject
                {
                    ["match"] = new JObject { ["code"] = PVP_IN_COMBAT, ["message"] = "in combat" },
                    ["siteId"] = dashboard["siteId"],
                    ["combatGame"] = open.DeepClone(),
                });
            }
            JArray form = PvpFormUnits(formText);
            if (form.Count == 0)
            {
                throw new ServerError(LADDER_NO_FORM, "no heroes in the form");
            }
            JObject rival = (JObject)_state.Dashboards["ladderRival"];
            string gameId = (_nextGameId++).ToString();
            JObject combatGame = new JObject
            {
                ["game"] = new JObject
                {
                    ["id"] = gameId,
                    ["type"] = type,
                    ["subtype"] = 0,
                    ["activityId"] = activityId,
                },
                ["data"] = new JObject { ["data"] = gameId, ["md5"] = gameId.GetHashCode().ToString("x8") },
            };
            dashboard["combatGame"] = combatGame;
            var rands = new JArray();
            var random = new Random(siteId);
            for (int i = 0; i < 20; i++)
            {
                rands.Add(Math.Round(random.NextDouble(), 4));
            }
            JObject me = (JObject)BoardEntry(0, (double)LadderState["score"])["actor"];
            JObject rivalActor = (JObject)rival.DeepClone();
            rivalActor.Remove("team");
            return Result(new JObject
            {
                ["match"] = new JObject
                {
                    ["code"] = PVP_OK,
                    ["message"] = string.Empty,
                    ["game"] = combatGame["game"].DeepClone(),
                    ["createTime"] = Now(),
                    ["preparableTime"] = 0,
                    ["battleMapId"] = siteId,
                    ["attacker"] = me,
                    ["defender"] = rivalActor,
                    ["attackerTeam"] = PvpTeam(_state.ActorId, (string)_state.Actor["name"], form).ToString(Newtonsoft.Json.Formatting.None),
                    ["defenderTeam"] = PvpTeam(long.Parse((string)rival["id"]), (string)rival["name"], (JArray)rival["team"]).ToString(Newtonsoft.Json.Formatting.None),
                    ["rands"] = rands,
                },
                ["siteId"] = siteId,
                ["combatGame"] = combatGame.DeepClone(),
            });
        }

        // cmd=cancelPvpLadderMatch: Result<CancelPVPMatch>; a match already made cannot be cancelled (IN_COMBAT with its game).
        [GameCommand("cancelPvpLadderMatch")]
        private JToken CancelPvpLadderMatch(NameValueCollection f)
        {
            JToken open = LadderState["combatGame"];
            if (open != null && open.Type == JTokenType.Object)
            {
                return Result(new JObject { ["code"] = PVP_IN_COMBAT, ["message"] = "in combat", ["combatGame"] = open.DeepClone() });
            }
            return Result(new JObject { ["code"] = PVP_MATCH_NOT_EXISTS, ["message"] = "no match" });
        }

        // cmd=ladderCombatStartLow (initData, data): the battle of the game starts; answers CombatPvpClientDataVO (not wrapped).
        [GameCommand("ladderCombatStartLow")]
        private JToken LadderCombatStartLow(NameValueCollection f)
        {
            JObject init = JObject.Parse(f["initData"] ?? "{}");
            JObject friendly = FriendlyCombatStart((string)init["gameId"]);
            if (friendly != null)
            {
                PvpBattleStart(init, (JObject)FriendlyState["games"][(string)init["gameId"]]["game"]);
                return friendly;
            }
            JToken open = (int)init["match"]["game"]["type"] == COMBAT_TYPE_WEEKLY_EVENT ? PvpEventDashboard()["combatGame"] : LadderState["combatGame"];
            if (open == null || open.Type != JTokenType.Object || (string)open["game"]["id"] != (string)init["gameId"])
            {
                throw new ServerError(PVP_MATCH_NOT_EXISTS, "no such game " + init["gameId"]);
            }
            PvpBattleStart(init, (JObject)open["game"]);
            return PvpCombatClientData();
        }

        // CombatPvpClientDataVO of a battle's start: both players' full think times, nobody away, nothing deduced yet.
        private static JObject PvpCombatClientData()
        {
            return new JObject
            {
                ["attackerThinkTimeLeft"] = 60000,
                ["defenderThinkTimeLeft"] = 60000,
                ["currentExecutorThinkTime"] = 20000,
                ["attackerAfk"] = false,
                ["defenderAfk"] = false,
                ["deduceData"] = null,
            };
        }

        // cmd=loadCombatHistory: Result<List<PvpLadderCombat>>, the newest first.
        [GameCommand("loadCombatHistory")]
        private JToken LoadCombatHistory(NameValueCollection f)
        {
            var combats = new JArray(_state.Dashboards["ladderCombats"].OrderByDescending(c => (long)c["startTime"]).Select(c => c.DeepClone()));
            return Result(combats);
        }

        // cmd=openDailyChest: the day's chest, earned by the rival heroes killed. Result<ActorChest>; the kills count again
        // for the next one from the next day.
        [GameCommand("openDailyChest")]
        private JToken OpenDailyChest(NameValueCollection f)
        {
            JObject opened = LadderOpenChest("dailyChestCode");
            LadderState["dailyKillCount"]["value"] = 0;
            LadderState["dailyKillCount"]["time"] = NextUtcMidnight();
            return new JObject { ["result"] = opened, ["changes"] = PvpChestChanges() };
        }

        // cmd=openSeasonChest: the chest of the season that ended. Result<OpenPvpLadderSeasonChestResult>.
        [GameCommand("openSeasonChest")]
        private JToken OpenSeasonChest(NameValueCollection f)
        {
            JObject opened = LadderOpenChest("seasonChestCode");
            LadderState["actorSeason"] = LadderState["currentSeason"].DeepClone();
            return new JObject
            {
                ["result"] = new JObject { ["chest"] = opened, ["season"] = LadderState["actorSeason"].DeepClone(), ["score"] = LadderState["score"], ["ranking"] = LadderState["ranking"] },
                ["changes"] = PvpChestChanges(),
            };
        }

        // cmd=openPvpLadderGroupChest: the chest of the player's place in the group that season. Result<ActorChest>.
        [GameCommand("openPvpLadderGroupChest")]
        private JToken OpenPvpLadderGroupChest(NameValueCollection f)
        {
            return new JObject { ["result"] = LadderOpenChest("groupChestCode"), ["changes"] = PvpChestChanges() };
        }

        // Opens the ladder's chest kept under the dashboard's key, which is then empty; none is refused.
        private JObject LadderOpenChest(string key)
        {
            string chestCode = (string)LadderState[key];
            if (string.IsNullOrEmpty(chestCode))
            {
                throw new ServerError(LADDER_NO_CHEST, "no ladder chest " + key);
            }
            LadderState[key] = null;
            return PvpOpenChest(chestCode);
        }

        // cmd=finishPvpLadderMatch (gameId): the end of a game the client found over. Result<PvpLadderCombatFinishResult>.
        [GameCommand("finishPvpLadderMatch")]
        private JToken FinishPvpLadderMatch(NameValueCollection f)
        {
            _pvpBattles.TryGetValue(f["gameId"] ?? string.Empty, out PvpBattle battle);
            if (battle == null || !battle.Js.Evaluate("cm.over").AsBoolean())
            {
                throw new ServerError(PVP_MATCH_NOT_EXISTS, "no finished game " + f["gameId"]);
            }
            return Result(PvpFinishOnce(battle));
        }

        // The ladder's grade of a score (ladder_grade): the highest whose score it reaches, else the lowest.
        private Dictionary<string, object> LadderGrade(double score)
        {
            return ConfigRows("SELECT grade, daily_chest_code, money_reward FROM ladder_grade ORDER BY CASE WHEN score <= ? THEN -score ELSE score END LIMIT 1", (long)score)[0];
        }

        private int LadderConfig(string key)
        {
            return Convert.ToInt32(ConfigRows("SELECT value FROM client_config WHERE \"key\" = '" + key + "'")[0]["value"]);
        }

        // A won game's reward while the day's count of them lasts: the grade's gold and cards of the rarities its row of
        // ladder_grade_mercenary_reward names, for the player's first hero of each.
        private JArray LadderWinRewards(Dictionary<string, object> grade, JObject result)
        {
            JObject daily = (JObject)_state.Actor["dailyValue"];
            int count = (int?)daily["ladderWinnerRewardCount"] ?? 0;
            var rewards = new JArray();
            if (count < LadderConfig("LADDER_WINNER_REWARD_LIMIT_PER_DAY"))
            {
                daily["ladderWinnerRewardCount"] = ++count;
                string[] money = ((string)grade["money_reward"]).Split('|');
                EcoAddMoney(int.Parse(money[0]), int.Parse(money[1]), rewards);
                var cards = new JObject();
                foreach (Dictionary<string, object> row in ConfigRows("SELECT rarity, amount FROM ladder_grade_mercenary_reward WHERE grade = ?", (long)grade["grade"]))
                {
                    string hero = ((JObject)_state.Actor["mercenaries"]).Properties().Select(m => m.Name).OrderBy(int.Parse)
                        .FirstOrDefault(id => (long)ConfigRows("SELECT rarity FROM mercenary WHERE id = ?", int.Parse(id))[0]["rarity"] == (long)row["rarity"]);
                    if (hero != null)
                    {
                        cards[hero] = (long)row["amount"];
                    }
                }
                EcoAddCards(cards, rewards);
            }
            result["dailyWinnerRewardCount"] = count;
            return rewards;
        }

        private static JArray PvpFormUnits(string form)
        {
            if (string.IsNullOrEmpty(form))
            {
                return new JArray();
            }
            JToken units = JObject.Parse(form)["form"];
            return units is JArray array ? array : new JArray();
        }

        // CombatInitPvpTeamVO of a form: the members and the formation "mercenaryId|x|y;…".
        private JObject PvpTeam(long actorId, string name, JArray units)
        {
            var members = new JArray();
            var cells = new List<string>();
            foreach (JToken unit in units)
            {
                int mercenaryId = (int)unit["mercenaryId"];
                JToken owned = actorId == _state.ActorId ? _state.Actor["mercenaries"][mercenaryId.ToString()] : null;
                int level = owned != null ? (int)owned["level"] : (int?)unit["level"] ?? 1;
                members.Add(new JObject { ["prototypeId"] = mercenaryId, ["level"] = level });
                cells.Add(mercenaryId + "|" + (int)unit["x"] + "|" + (int)unit["y"]);
            }
            return new JObject
            {
                ["actorId"] = actorId,
                ["displayName"] = name,
                ["members"] = members,
                ["formation"] = string.Join(";", cells),
                ["reserveMembers"] = new JArray(),
            };
        }

        // ---- arena ----

        private JObject ArenaState
        {
            get { return (JObject)_state.Dashboards["arenaDashboard"]; }
        }

        private int PvpArenaTickets()
        {
            const int free = 5;
            int bought = (int)_state.Actor["dailyValue"]["arenaTicketPurchaseCount"];
            return free + bought - (int)ArenaState["record"]["todayChallengeCount"];
        }

        // cmd=refreshArenaRivals: Result<List<ActorArenaInfo>>, three rivals ranked above the player, a new draw each time.
        [GameCommand("refreshArenaRivals")]
        private JToken RefreshArenaRivals(NameValueCollection f)
        {
            int ranking = (int)ArenaState["record"]["currentRanking"];
            var above = _state.Dashboards["arenaRivals"].Where(r => (int)r["currentRanking"] < ranking).ToList();
            int draw = _arenaRivalDraw++;
            var rivals = new JArray(above.Skip(draw % Math.Max(1, above.Count)).Concat(above).Take(Math.Min(3, above.Count)).Select(r => r.DeepClone()));
            ArenaState["rivals"] = rivals.DeepClone();
            return Result(rivals);
        }

        // cmd=buyArenaTicket: spends crystals for one more challenge today. Result<ActorDailyValue> with the money change.
        [GameCommand("buyArenaTicket")]
        private JToken BuyArenaTicket(NameValueCollection f)
        {
            JObject daily = (JObject)_state.Actor["dailyValue"];
            int bought = (int)daily["arenaTicketPurchaseCount"];
            long cost = PvpArenaTicketCosts[Math.Min(bought, PvpArenaTicketCosts.Length - 1)];
            long crystal = PvpSpend(PVP_CRYSTAL, cost);
            daily["arenaTicketPurchaseCount"] = bought + 1;
            return PvpResultWithMoney(daily.DeepClone(), PVP_CRYSTAL, crystal);
        }

        // cmd=resetArenaCD: spends crystals to end the cool-down. Result<int> (the resets today).
        [GameCommand("resetArenaCD")]
        private JToken ResetArenaCD(NameValueCollection f)
        {
            JObject record = (JObject)ArenaState["record"];
            long crystal = PvpSpend(PVP_CRYSTAL, PVP_ARENA_RESET_CD_COST);
            record["cdTime"] = 0;
            record["todayCDResetCount"] = (int)record["todayCDResetCount"] + 1;
            return PvpResultWithMoney(record["todayCDResetCount"], PVP_CRYSTAL, crystal);
        }

        // cmd=openArenaDailyRankingChest: the daily chest, once it is available. Result<OpenArenaRankingChestResult>.
        [GameCommand("openArenaDailyRankingChest")]
        private JToken OpenArenaDailyRankingChest(NameValueCollection f)
        {
            JObject record = (JObject)ArenaState["record"];
            JObject chest = (JObject)ArenaState["chest"];
            bool ready = (long)chest["availableTime"] <= Now() && ((int)record["todayChallengeCount"] >= 3 || (int)record["currentRanking"] == 1);
            if (!ready)
            {
                throw new ServerError(ARENA_CHEST_NOT_READY, "the daily chest is not ready");
            }
            JObject opened = PvpOpenChest((string)chest["chestCode"]);
            record["todayChallengeCount"] = 0;
            chest["availableTime"] = NextUtcMidnight();
            return new JObject
            {
                ["result"] = new JObject { ["openedChest"] = opened, ["nextChest"] = chest.DeepClone() },
                ["changes"] = PvpChestChanges(),
            };
        }

        // cmd=arenaCombatHistory: Result<List<ArenaCombatHistory>>, the newest first.
        [GameCommand("arenaCombatHistory")]
        private JToken ArenaCombatHistory(NameValueCollection f)
        {
            return Result(new JArray(_state.Dashboards["arenaHistory"].OrderByDescending(h => (long)h["challengeTime"]).Select(h => h.DeepClone())));
        }

        // cmd=changeArenaForm (form): the defence form. Result<ActorChanges> (no changes).
        [GameCommand("changeArenaForm")]
        private JToken ChangeArenaForm(NameValueCollection f)
        {
            JArray units = PvpFormUnits(f["form"]);
            if (units.Count == 0)
            {
                throw new ServerError(LADDER_NO_FORM, "no heroes in the form");
            }
            ArenaState["record"]["combatForm"]["form"] = units;
            return Result(new JObject());
        }

        // cmd=challengeRival (ranking, rivalId, rivalName, form): spends a ticket and starts the cool-down; the battle is the client's.
        // Result<ArenaChallengeResult> with the dashboard after the challenge.
        [GameCommand("challengeRival")]
        private JToken ChallengeRival(NameValueCollection f)
        {
            JObject record = (JObject)ArenaState["record"];
            if (PvpArenaTickets() <= 0)
            {
                throw new ServerError(ARENA_NO_TICKET, "no arena tickets left");
            }
            if ((long)record["cdTime"] > Now())
            {
                throw new ServerError(ARENA_IN_COOL_DOWN, "the arena is cooling down");
            }
            JToken rival = ArenaState["rivals"].FirstOrDefault(r => r["combatForm"]["actorInfo"]["id"].ToString() == f["rivalId"]);
            if (rival == null)
            {
                throw new ServerError(ARENA_NO_TICKET + 10, "unknown rival " + f["rivalId"]);
            }
            record["todayChallengeCount"] = (int)record["todayChallengeCount"] + 1;
            record["cdTime"] = Now() + PVP_ARENA_CD_TIME;
            long combatId = _nextGameId++;
            JToken info = rival["combatForm"]["actorInfo"];
            JObject attacker = PvpTeam(_state.ActorId, (string)_state.Actor["name"], PvpFormUnits(f["form"]));
            JObject defender = PvpTeam((long)info["id"], (string)info["name"], (JArray)rival["combatForm"]["form"]);
            Jint.Engine js = PvpScript(attacker, defender, (int)ArenaState["siteId"], new JArray(Enumerable.Range(1, 20).Select(i => (JToken)Math.Round(i / 21.0, 4))));
            // The battle is fought here on auto to its end, each side deciding for itself: the steps are its record.
            var steps = new JArray();
            for (Jint.Native.JsValue step = js.Evaluate("start"); !step.IsNull(); step = js.Evaluate("cm.nextStepJson(true)"))
            {
                steps.Add(JObject.Parse(step.AsString()));
            }
            bool won = js.Evaluate("cm.status").AsNumber() == 1;
            int ranking = (int)record["currentRanking"];
            int rivalRanking = (int)rival["currentRanking"];
            if (won && rivalRanking < ranking)
            {
                record["currentRanking"] = rivalRanking;
                record["highestRanking"] = Math.Min((int)record["highestRanking"], rivalRanking);
                record["totalWinCount"] = (int)record["totalWinCount"] + 1;
                JToken ranked = _state.Dashboards["arenaRivals"].First(r => r["combatForm"]["actorInfo"]["id"].ToString() == f["rivalId"]);
                ranked["currentRanking"] = ranking;
            }
            ((JArray)_state.Dashboards["arenaHistory"]).Add(new JObject { ["challengeTime"] = Now(), ["rival"] = info.DeepClone(), ["combatId"] = combatId, ["victory"] = won, ["rankingChanges"] = ranking - (int)record["currentRanking"] });
            JObject report = JObject.Parse(js.Evaluate("cm.getCombatReportJson(false, true)").AsString());
            report["combatStepList"] = steps.ToString(Newtonsoft.Json.Formatting.None);
            return Result(new JObject
            {
                ["combat"] = new JObject { ["id"] = combatId, ["type"] = COMBAT_TYPE_ARENA, ["siteId"] = ArenaState["siteId"], ["attackerId"] = _state.ActorId,
                    ["defenderId"] = info["id"], ["report"] = report.ToString(Newtonsoft.Json.Formatting.None) },
                ["dashboard"] = ArenaState.DeepClone(),
                ["rankingBonus"] = 0,
            });
        }

        // ---- mine arena ----

        // The mine as time has made it: each mine's resource grows by its speed a minute since it was last counted; the
        // player's mine, once its time is over or the level's upgrade limit is reached, gives the level's chest and starts
        // a new time at the level the resource earned (up while the player's level allows it, down under the limit).
        private JObject MineState
        {
            get
            {
                JObject dashboard = (JObject)_state.Dashboards["mineDashboard"];
                long now = Now();
                JObject state = (JObject)dashboard["actorState"];
                MineAccrue(state, now);
                foreach (JObject opponent in dashboard["opponents"])
                {
                    MineAccrue(opponent, now);
                }
                if ((long)state["joinGroupTime"] == 0)
                {
                    state["joinGroupTime"] = now;
                }
                Dictionary<string, object> mine = ConfigRows("SELECT * FROM mine WHERE level = ?", (int)state["level"])[0];
                if (dashboard["chest"].Type == JTokenType.Null
                    && (now >= (long)state["joinGroupTime"] + (long)mine["duration"] || (int)state["resource"] >= (int)dashboard["upgradeLimit"]))
                {
                    dashboard["chest"] = new JObject { ["chestCode"] = mine["chest_code"] as string, ["moneys"] = new JObject(), ["mercenaries"] = new JObject() };
                    int level = (int)state["level"];
                    List<Dictionary<string, object>> up = ConfigRows("SELECT level FROM mine WHERE level = ? AND actor_level_requirement <= ?", level + 1, (int)_state.Actor["level"]);
                    level = (int)state["resource"] >= (int)dashboard["upgradeLimit"] && up.Count > 0 ? level + 1
                        : (int)state["resource"] < (int)dashboard["downgradeLimit"] && level > 1 ? level - 1 : level;
                    mine = ConfigRows("SELECT * FROM mine WHERE level = ?", level)[0];
                    state["preLevel"] = state["level"];
                    state["level"] = level;
                    state["resource"] = 0;
                    state["joinGroupTime"] = now;
                    dashboard["upgradeLimit"] = (long)mine["promote_limit"];
                    dashboard["downgradeLimit"] = (long)mine["demote_limit"];
                }
                state["expireLeftTime"] = Math.Max(0, (long)state["joinGroupTime"] + (long)mine["duration"] - now);
                return dashboard;
            }
        }

        // The resource a mine made since it was last counted (resourceSpeed a minute); the part of a unit not yet made
        // waits for the next count.
        private static void MineAccrue(JObject state, long now)
        {
            long last = (long?)state["lastSettledResourceTime"] ?? 0;
            double speed = (double)state["resourceSpeed"];
            long made = last == 0 ? 0 : (long)(speed * (now - last) / 60000);
            state["resource"] = (long)state["resource"] + made;
            state["lastSettledResourceTime"] = last == 0 ? now : last + (long)(made * 60000 / speed);
        }

        // cmd=mineDashboard: Result<ActorSegPvpDashboard>.
        [GameCommand("mineDashboard")]
        private JToken MineDashboard(NameValueCollection f)
        {
            return Result(MineState.DeepClone());
        }

        // cmd=mineCombatHistories: Result<ActorSegPvpCombatHistoriesVO> with the player's state.
        [GameCommand("mineCombatHistories")]
        private JToken MineCombatHistories(NameValueCollection f)
        {
            JObject histories = (JObject)_state.Dashboards["mineCombatHistories"].DeepClone();
            histories["actorState"] = MineState["actorState"].DeepClone();
            histories["chest"] = MineState["chest"].DeepClone();
            return Result(histories);
        }

        // cmd=mineFloorList: Result<ActorSegPvpFloorListResultVO>, the floors of the group, the player's among them.
        [GameCommand("mineFloorList")]
        private JToken MineFloorList(NameValueCollection f)
        {
            var states = new List<JToken> { MineState["actorState"] };
            states.AddRange(MineState["opponents"]);
            var floors = new JArray(states.OrderBy(s => (int)s["floor"]).Select(s => new JObject
            {
                ["num"] = s["floor"],
                ["level"] = s["level"],
                ["groupId"] = s["groupId"].ToString(),
                ["resourceSpeed"] = (int)(double)s["resourceSpeed"],
                ["canRobResource"] = s["canRobResource"],
                ["actor"] = s["actor"].DeepClone(),
            }));
            return Result(new JObject { ["floors"] = floors, ["actorState"] = MineState["actorState"].DeepClone(), ["chest"] = MineState["chest"].DeepClone() });
        }

        // cmd=changeMineForm (form): the defence team. Result<ActorSegPvpUpdateTeamResultVO>.
        [GameCommand("changeMineForm")]
        private JToken ChangeMineForm(NameValueCollection f)
        {
            JArray units = PvpFormUnits(f["form"]);
            if (units.Count == 0)
            {
                throw new ServerError(LADDER_NO_FORM, "no heroes in the form");
            }
            JObject state = (JObject)MineState["actorState"];
            state["team"] = PvpTeam(_state.ActorId, (string)_state.Actor["name"], units).ToString(Newtonsoft.Json.Formatting.None);
            return Result(new JObject { ["actorState"] = state.DeepClone(), ["chest"] = MineState["chest"].DeepClone() });
        }

        // cmd=startMineCombat (defenderId, form, costAmount): a free challenge (or the cost) for a battle with the defender.
        // The battle is decided here and applied at once: it is fought in the combat script on auto from the init data the
        // player's device fights it from (the form, the defender's team, the site, these random numbers); a winning
        // attacker takes the defender's floor (the defender gets the attacker's) and robs what the defender's mine can lose.
        // Result<ActorSegPvpFigntResultVO>, code 1 when the battle may start, its summary the result the report shows.
        [GameCommand("startMineCombat")]
        private JToken StartMineCombat(NameValueCollection f)
        {
            JObject state = (JObject)MineState["actorState"];
            JToken defender = MineState["opponents"].FirstOrDefault(o => (string)o["actor"]["id"] == f["defenderId"]);
            JArray units = PvpFormUnits(f["form"]);
            if (defender == null || units.Count == 0)
            {
                return Result(new JObject { ["code"] = 2, ["dashboard"] = MineState.DeepClone() });
            }
            int free = (int)state["freeChallengeRemains"];
            if (free > 0)
            {
                state["freeChallengeRemains"] = free - 1;
            }
            else
            {
                PvpSpend(PVP_GOLD, long.TryParse(f["costAmount"], out long cost) ? cost : 0);
            }
            var rands = new JArray(Enumerable.Range(1, 20).Select(i => (JToken)Math.Round(i / 21.0, 4)));
            string defenceTeam = (string)defender["team"];
            bool won = string.IsNullOrEmpty(defenceTeam);
            if (!won)
            {
                Jint.Engine js = PvpScript(PvpTeam(_state.ActorId, (string)_state.Actor["name"], units), JObject.Parse(defenceTeam), (int)defender["siteId"], rands);
                js.Execute("while (cm.nextStepJson(true) !== null) { }");
                won = js.Evaluate("cm.status").AsNumber() == 1;
            }
            int preFloor = (int)state["floor"];
            int postFloor = preFloor;
            int robbed = 0;
            if (won)
            {
                robbed = Math.Min((int)defender["canRobResource"], (int)defender["resource"]);
                defender["resource"] = (int)defender["resource"] - robbed;
                state["resource"] = (int)state["resource"] + robbed;
                if ((int)defender["floor"] < preFloor)
                {
                    postFloor = (int)defender["floor"];
                    defender["floor"] = preFloor;
                    state["floor"] = postFloor;
                }
            }
            JObject game = new JObject
            {
                ["gameId"] = (_nextGameId++).ToString(),
                ["attacker"] = state["actor"].DeepClone(),
                ["defender"] = defender["actor"].DeepClone(),
                ["winnerId"] = won ? (string)state["actor"]["id"] : (string)defender["actor"]["id"],
                ["time"] = Now(),
                ["level"] = state["level"],
                ["preFloor"] = preFloor,
                ["postFloor"] = postFloor,
                ["robResource"] = robbed,
                ["randomNumbers"] = rands,
            };
            ((JArray)_state.Dashboards["mineCombatHistories"]["combatRecords"]).Insert(0, game.DeepClone());
            return new JObject
            {
                ["result"] = new JObject
                {
                    ["code"] = 1,
                    ["combat"] = null,
                    ["dashboard"] = MineState.DeepClone(),
                    ["game"] = game,
                },
                ["changes"] = new JObject
                {
                    ["money"] = new JObject { [PVP_GOLD.ToString()] = _state.Actor["money"][PVP_GOLD.ToString()] },
                    ["acquisitions"] = new JArray(),
                },
            };
        }

        // cmd=openMineChest: the mine's chest, when there is one. Result<OpenMineChestResult>.
        [GameCommand("openMineChest")]
        private JToken OpenMineChest(NameValueCollection f)
        {
            JToken chest = MineState["chest"];
            if (chest == null || chest.Type != JTokenType.Object)
            {
                throw new ServerError(MINE_NO_CHEST, "no mine chest");
            }
            JObject opened = PvpOpenChest((string)chest["chestCode"]);
            MineState["chest"] = null;
            return new JObject
            {
                ["result"] = new JObject { ["chest"] = opened, ["dashboard"] = MineState.DeepClone() },
                ["changes"] = PvpChestChanges(),
            };
        }

        // ---- replays and the video wall ----

        // cmd=getReplayList (actorId, category, grade, version): Result<ReplayListVO>; "new" newest first, otherwise most liked first.
        [GameCommand("getReplayList")]
        private JToken GetReplayList(NameValueCollection f)
        {
            IEnumerable<JToken> replays = _state.Dashboards["replays"];
            replays = f["category"] == "new" ? replays.OrderByDescending(r => (long)r["uploadTime"]) : replays.OrderByDescending(r => (int)r["likes"]);
            return Result(new JObject { ["replays"] = new JArray(replays.Select(r => r.DeepClone())) });
        }

        // cmd=likeReplay (actorId, combatId): one like per player. Result<LikeReplayVO>.
        [GameCommand("likeReplay")]
        private JToken LikeReplay(NameValueCollection f)
        {
            JObject replay = FindReplay(f["combatId"]);
            if (_likedReplays.Add((long)replay["id"]))
            {
                replay["likes"] = (int)replay["likes"] + 1;
            }
            replay["liked"] = true;
            return Result(new JObject { ["replay"] = replay.DeepClone() });
        }

        // cmd=viewReplay (actorId, combatId): marks the replay seen. Result<bool>.
        [GameCommand("viewReplay")]
        private JToken ViewReplay(NameValueCollection f)
        {
            FindReplay(f["combatId"])["replayed"] = true;
            return Result(true);
        }

        // cmd=uploadReplay (actorId, combatId): puts one of the player's ladder battles on the wall. Result<bool>.
        [GameCommand("uploadReplay")]
        private JToken UploadReplay(NameValueCollection f)
        {
            JToken combat = _state.Dashboards["ladderCombats"].FirstOrDefault(c => (string)c["pvpGameId"] == f["combatId"] || c["id"].ToString() == f["combatId"]);
            if (combat == null)
            {
                throw new ServerError(REPLAY_NOT_FOUND, "unknown combat " + f["combatId"]);
            }
            JArray replays = (JArray)_state.Dashboards["replays"];
            if (!replays.Any(r => r["id"].ToString() == combat["id"].ToString()))
            {
                JObject replay = LadderCombatReplay(combat);
                replay["id"] = combat["id"];
                replay["likes"] = 0;
                replay["liked"] = false;
                replay["replayed"] = false;
                replay["uploadTime"] = Now();
                replays.Add(replay);
            }
            return Result(true);
        }

        // A ladder battle of the history as the wall keeps a replay: its site and both teams (the actor and the form).
        private static JObject LadderCombatReplay(JToken combat)
        {
            return new JObject
            {
                ["siteId"] = combat["siteId"],
                ["attackerTeam"] = JObject.Parse((string)combat["attackTeam"]),
                ["defenderTeam"] = JObject.Parse((string)combat["defendTeam"]),
            };
        }

        // cmd=shareVideo (shareWithActorInfo, videoType, videoId): Result<bool>.
        [GameCommand("shareVideo")]
        private JToken ShareVideo(NameValueCollection f)
        {
            if (string.IsNullOrEmpty(f["shareWithActorInfo"]) || string.IsNullOrEmpty(f["videoId"]))
            {
                throw new ServerError(REPLAY_NOT_FOUND, "nothing to share");
            }
            return Result(true);
        }

        // cmd=getCombatRecord (gameId, gameType): the record of a battle (CombatReportVO): the init data the combat script
        // computes the battle from and the operations of both sides. A ladder battle fought here is recorded as it was
        // fought; one of the history or the wall from before is fought here on auto from its teams. Result<string>.
        [GameCommand("getCombatRecord")]
        private JToken GetCombatRecord(NameValueCollection f)
        {
            if (_pvpBattles.TryGetValue(f["gameId"] ?? string.Empty, out PvpBattle battle) && battle.Finished)
            {
                return Result(battle.Js.Evaluate("cm.getCombatReportJson(false, true)").AsString());
            }
            JToken combat = _state.Dashboards["ladderCombats"].FirstOrDefault(c => (string)c["pvpGameId"] == f["gameId"]);
            JObject replay = combat != null ? LadderCombatReplay(combat) : FindReplay(f["gameId"]);
            Func<string, JObject> team = side => PvpTeam((long)replay[side]["actor"]["id"], (string)replay[side]["actor"]["name"], (JArray)replay[side]["form"]);
            Jint.Engine js = PvpScript(team("attackerTeam"), team("defenderTeam"), (int)replay["siteId"], new JArray(Enumerable.Range(1, 20).Select(i => (JToken)Math.Round(i / 21.0, 4))));
            js.Execute("while (!cm.over) { cm.executeUserOperationJson(cm.createAutoOperationJson()); }");
            return Result(js.Evaluate("cm.getCombatReportJson(false, true)").AsString());
        }

        private JObject FindReplay(string combatId)
        {
            JToken replay = _state.Dashboards["replays"].FirstOrDefault(r => r["id"].ToString() == combatId);
            if (replay == null)
            {
                throw new ServerError(REPLAY_NOT_FOUND, "unknown replay " + combatId);
            }
            return (JObject)replay;
        }

        // ---- shared ----

        // Takes amount of the currency from the actor; answers what is left.
        private long PvpSpend(int currency, long amount)
        {
            JObject money = (JObject)_state.Actor["money"];
            long have = (long?)money[currency.ToString()] ?? 0;
            if (have < amount)
            {
                throw new ServerError(currency == PVP_GOLD ? ECO_NOT_ENOUGH_MONEY : PVP_NOT_ENOUGH_MONEY, "not enough of currency " + currency);
            }
            money[currency.ToString()] = have - amount;
            return have - amount;
        }

        private static JObject PvpResultWithMoney(JToken result, int currency, long amount)
        {
            return new JObject
            {
                ["result"] = result,
                ["changes"] = new JObject { ["money"] = new JObject { [currency.ToString()] = amount } },
            };
        }

        // An opened chest (ActorChest): its gold goes to the actor.
        // The changes a chest of PvpOpenChest made: the gold and the hero's cards.
        private JObject PvpChestChanges()
        {
            return new JObject
            {
                ["money"] = new JObject { [PVP_GOLD.ToString()] = _state.Actor["money"][PVP_GOLD.ToString()] },
                ["mercenaries"] = new JObject { ["101"] = _state.Actor["mercenaries"]["101"].DeepClone() },
            };
        }

        private JObject PvpOpenChest(string chestCode)
        {
            const int gold = 30;
            JObject money = (JObject)_state.Actor["money"];
            money[PVP_GOLD.ToString()] = ((long?)money[PVP_GOLD.ToString()] ?? 0) + gold;
            JObject hero = (JObject)_state.Actor["mercenaries"]["101"];
            hero["amount"] = (int)hero["amount"] + 2;
            return new JObject
            {
                ["chestCode"] = chestCode,
                ["moneys"] = new JObject { [PVP_GOLD.ToString()] = gold },
                ["mercenaries"] = new JObject { ["101"] = 2 },
            };
        }

        // ---- the battle of a ladder or friendly game, fought over the real-time channel (Socket.cs) ----

        // The server keeps each battle in the combat script the clients run (Resources/js/combat.src.js), from the same
        // init data (the config database's heroes, skills and site map); the rival's turns are its automatic decisions.
        private sealed class PvpBattle
        {
            public JObject Game;
            public JToken Challenger;
            public JToken Rivaler;
            public long AttackerId;
            public long DefenderId;
            public Jint.Engine Js;
            public readonly List<JObject> Sent = new List<JObject>();
            public bool Finished;
            public JObject Result;
        }

        private readonly Dictionary<string, PvpBattle> _pvpBattles = new Dictionary<string, PvpBattle>();
        private SQLite.SQLiteConnection _config;

        private static string ResourcesFolder()
        {
            string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
            for (var dir = new System.IO.DirectoryInfo(AppContext.BaseDirectory); string.IsNullOrEmpty(env) && dir != null; dir = dir.Parent)
            {
                if (System.IO.File.Exists(System.IO.Path.Combine(dir.FullName, "Game.csproj")))
                {
                    env = System.IO.Path.Combine(dir.FullName, "Resources");
                }
            }
            return env;
        }

        private List<Dictionary<string, object>> ConfigRows(string sql, params object[] args)
        {
            if (_config == null)
            {
                _config = new SQLite.SQLiteConnection(":memory:");
                SQLitePCL.raw.sqlite3_exec(_config.Handle, System.IO.File.ReadAllText(System.IO.Path.Combine(ResourcesFolder(), "data", "delphi_dat_en-US.sql")), out string _);
            }
            var rows = new List<Dictionary<string, object>>();
            SQLitePCL.sqlite3_stmt statement = SQLite.SQLite3.Prepare2(_config.Handle, sql);
            for (int i = 0; i < args.Length; i++)
            {
                SQLitePCL.raw.sqlite3_bind_int64(statement, i + 1, Convert.ToInt64(args[i]));
            }
            while (SQLitePCL.raw.sqlite3_step(statement) == SQLitePCL.raw.SQLITE_ROW)
            {
                var row = new Dictionary<string, object>();
                for (int c = 0; c < SQLitePCL.raw.sqlite3_column_count(statement); c++)
                {
                    row[SQLitePCL.raw.sqlite3_column_name(statement, c).utf8_to_string()] = SQLitePCL.raw.sqlite3_column_type(statement, c) == SQLitePCL.raw.SQLITE_INTEGER
                        ? (object)SQLitePCL.raw.sqlite3_column_int64(statement, c) : SQLitePCL.raw.sqlite3_column_text(statement, c).utf8_to_string();
                }
                rows.Add(row);
            }
            SQLitePCL.raw.sqlite3_finalize(statement);
            return rows;
        }

        // CombatInitTeamVO of a side (CombatInitPvpTeamVO), as CombatInitTeamVO.CreateCombatTeam makes it.
        private JObject PvpCombatTeam(JObject team, bool isAttacker)
        {
            var members = new JArray();
            string[] places = ((string)team["formation"]).Split(';');
            foreach (JToken unit in team["members"])
            {
                Dictionary<string, object> r = ConfigRows("SELECT m.rarity, m.damage_type, l.* FROM mercenary m JOIN mercenary_level l ON l.mercenary_id = m.id WHERE m.id = ? AND l.level = ?", (int)unit["prototypeId"], (int)unit["level"])[0];
                var skills = new JArray();
                foreach (string id in ((string)r["skills"]).Split(';', StringSplitOptions.RemoveEmptyEntries))
                {
                    Dictionary<string, object> k = ConfigRows("SELECT id, type, ap_cost, params FROM skill WHERE id = ?", int.Parse(id))[0];
                    skills.Add(new JObject { ["id"] = (long)k["id"], ["type"] = (long)k["type"], ["apCost"] = (long)k["ap_cost"], ["skillParams"] = string.IsNullOrEmpty(k["params"] as string) ? null : JToken.Parse((string)k["params"]) });
                }
                string[] place = places.Select(p => p.Split('|')).First(p => p[0] == unit["prototypeId"].ToString());
                members.Add(new JObject
                {
                    ["id"] = (isAttacker ? 1000000 : 2000000) + (int)unit["prototypeId"], ["prototypeId"] = unit["prototypeId"], ["roleType"] = 4,
                    ["level"] = unit["level"], ["rarity"] = (long)r["rarity"], ["dmgType"] = (long)r["damage_type"], ["maxHp"] = (long)r["hp"], ["hp"] = (long)r["hp"],
                    ["apInit"] = (long)r["ap_init"], ["ap"] = 0, ["dmg"] = (long)r["dmg"], ["defPhy"] = (long)r["def_phy"], ["defMag"] = (long)r["def_mag"],
                    ["speed"] = (long)r["speed"], ["move"] = (long)r["move"], ["crit"] = (long)r["crit"], ["dodge"] = (long)r["dodge"], ["hit"] = (long)r["hit"],
                    ["pierceDef"] = (long)r["pierce_def"], ["skills"] = skills, ["x"] = int.Parse(place[1]), ["y"] = int.Parse(place[2]),
                });
            }
            return new JObject { ["id"] = (int)(long)team["actorId"], ["displayName"] = team["displayName"], ["useAIDecider"] = false, ["members"] = members };
        }

        // cmd=ladderCombatStartLow's battle: the script starts it from the game's init data (CombatInitPvpDataVO).
        private void PvpBattleStart(JObject init, JObject game)
        {
            var battle = new PvpBattle { Game = game, Challenger = init["match"]["attacker"], Rivaler = init["match"]["defender"], AttackerId = (long)init["attacker"]["actorId"], DefenderId = (long)init["defender"]["actorId"] };
            battle.Js = PvpScript((JObject)init["attacker"], (JObject)init["defender"], (int)init["mapId"], init["randomNumbers"] ?? new JArray());
            _pvpBattles[(string)init["gameId"]] = battle;
            PvpRivalTurns(battle, null);
        }

        // The combat script with a battle started from the two teams (CombatInitPvpTeamVO) on the site's map, as "cm".
        private Jint.Engine PvpScript(JObject attacker, JObject defender, int siteId, JToken randomNumbers)
        {
            Dictionary<string, object> site = ConfigRows("SELECT s.round_limit, m.id, m.width, m.height, m.data FROM site s JOIN site_map m ON m.id = s.map_id WHERE s.id = ?", siteId)[0];
            var map = new JObject { ["id"] = (long)site["id"], ["siteId"] = siteId, ["width"] = (long)site["width"], ["height"] = (long)site["height"], ["data"] = site["data"] as string };
            var js = new Jint.Engine();
            js.Execute("var global = globalThis, module = { exports: {} }, exports = module.exports;");
            js.Execute(System.IO.File.ReadAllText(System.IO.Path.Combine(ResourcesFolder(), "js", "combat.src.js")));
            js.SetValue("a", PvpCombatTeam(attacker, true).ToString(Newtonsoft.Json.Formatting.None));
            js.SetValue("d", PvpCombatTeam(defender, false).ToString(Newtonsoft.Json.Formatting.None));
            js.SetValue("m", map.ToString(Newtonsoft.Json.Formatting.None));
            js.SetValue("r", randomNumbers.ToString(Newtonsoft.Json.Formatting.None));
            js.Execute("var cm = new CombatManager(), start = cm.initCombatJson(a, d, m, r, " + (long)site["round_limit"] + ", 1, false, '', true);");
            return js;
        }

        // While the rival's role is to act, the script decides for it; its operation goes to the player as "act".
        private void PvpRivalTurns(PvpBattle battle, Action<JObject> push)
        {
            while (battle.Js.Evaluate("cm.over ? 0 : cm.executor.teamId").AsNumber() == (battle.AttackerId == _state.ActorId ? battle.DefenderId : battle.AttackerId))
            {
                string operation = battle.Js.Evaluate("cm.createAutoOperationJson()").AsString();
                battle.Js.SetValue("op", operation);
                JObject step = JObject.Parse(battle.Js.Evaluate("cm.executeUserOperationJson(op)").AsString());
                JObject op = JObject.Parse(operation);
                PvpSend(battle, "act", new JObject { ["sn"] = op["sn"], ["type"] = 2, ["operation"] = op, ["hash"] = step["statusHash"] }, push);
            }
        }

        private static void PvpSend(PvpBattle battle, string eventName, JToken data, Action<JObject> push)
        {
            var message = new JObject { ["eventName"] = eventName, ["code"] = 0, ["message"] = string.Empty, ["data"] = data.ToString(Newtonsoft.Json.Formatting.None) };
            battle.Sent.Add(message);
            push?.Invoke(message);
        }

        // A "pvp" message of the channel (eventName poll, act, emotion, deduce, surrender): answers its acknowledgement and
        // pushes the messages it causes.
        public JToken PvpMessage(string channelEvent, JToken arg, Action<JObject> push)
        {
            JObject message = JObject.Parse((string)arg);
            JObject args = JObject.Parse((string)message["params"] ?? "{}");
            _pvpBattles.TryGetValue((string)message["gameId"] ?? string.Empty, out PvpBattle battle);
            if (battle == null)
            {
                return null;
            }
            switch ((string)message["eventName"])
            {
                case "poll":
                    battle.Sent.ForEach(push);
                    break;
                case "act":
                    JObject action = JObject.Parse((string)args["action"]);
                    if ((int)action["type"] == 2)
                    {
                        battle.Js.SetValue("op", action["operation"].ToString(Newtonsoft.Json.Formatting.None));
                        battle.Js.Execute("cm.executeUserOperationJson(op)");
                        PvpRivalTurns(battle, push);
                    }
                    else if (battle.Js.Evaluate("cm.over && cm.sn == " + (int)action["sn"]).AsBoolean() && !battle.Finished)
                    {
                        PvpSend(battle, "finish", PvpFinishOnce(battle), push);
                        if ((int)battle.Game["type"] != COMBAT_TYPE_PVP_LADDER_BASIC && (int)battle.Game["type"] != COMBAT_TYPE_WEEKLY_EVENT)
                        {
                            // a friendly game's settlement goes to both players, who finish it (finishGuildFriendlyCombat)
                            PvpSend(battle, "deduce", PvpDeduce(battle), push);
                        }
                    }
                    break;
                case "deduce":
                    PvpSend(battle, "deduce", PvpDeduce(battle), push);
                    break;
            }
            return (string)message["ack"];
        }

        // CombatPvPDeduceVO: where the battle stands (3 over, 4 going on, with the battle as the script's text to go on from).
        private static JObject PvpDeduce(PvpBattle battle)
        {
            return new JObject
            {
                ["state"] = battle.Js.Evaluate("cm.over").AsBoolean() ? 3 : 4,
                ["gameId"] = battle.Game["id"], ["subtype"] = battle.Game["subtype"], ["activityId"] = battle.Game["activityId"],
                ["attacker"] = battle.Challenger, ["defender"] = battle.Rivaler,
                ["combatPvpClientDataVo"] = new JObject { ["attackerThinkTimeLeft"] = 60000, ["defenderThinkTimeLeft"] = 60000, ["currentExecutorThinkTime"] = 20000,
                    ["deduceData"] = battle.Js.Evaluate("CombatSerializer.encode(cm)").AsString() },
            };
        }

        // A friendly game's battle for the guild's list (GuildFriendlyBattleResult): the winner, the teams, each side's kills.
        private JObject PvpSummary(string gameId)
        {
            if (gameId == null || !_pvpBattles.TryGetValue(gameId, out PvpBattle battle) || !battle.Finished)
            {
                return new JObject { ["winnerId"] = 0 };
            }
            JObject init = JObject.Parse(battle.Js.Evaluate("JSON.stringify(cm.initData)").AsString());
            Func<string, JObject> team = side => new JObject { ["startingMembers"] = new JArray(init[side]["members"].Select(m => new JObject { ["prototypeId"] = m["prototypeId"], ["level"] = m["level"] })) };
            var statistic = new JObject
            {
                [battle.AttackerId.ToString()] = new JObject { ["kills"] = PvpDead(battle, 2) },
                [battle.DefenderId.ToString()] = new JObject { ["kills"] = PvpDead(battle, 1) },
            };
            return new JObject
            {
                ["winnerId"] = PvpFinishOnce(battle)["winnerId"], ["attackerTeam"] = team("initTeamAttack"), ["defenderTeam"] = team("initTeamDefense"),
                ["combatStatistic"] = statistic.ToString(Newtonsoft.Json.Formatting.None),
            };
        }

        // The roles of a side (1 the attacker's, 2 the defender's) dead in the battle.
        private static long PvpDead(PvpBattle battle, int teamType)
        {
            return (long)battle.Js.Evaluate("cm.roles.filter(function (r) { return r.teamType === " + teamType + " && r.hp <= 0; }).length").AsNumber();
        }

        // The end of a battle over, made once: its result is kept for the game's finish asked again.
        private JObject PvpFinishOnce(PvpBattle battle)
        {
            if (!battle.Finished)
            {
                battle.Finished = true;
                battle.Result = PvpFinish(battle);
            }
            return battle.Result;
        }

        // The end of the battle: a ladder game changes the score (+20 a win, -10 a loss), counts toward the season and
        // the day's chest, rewards a win and is kept in the history; an event's game its credit or lives; a friendly game
        // only names its winner. PvpLadderCombatFinishResult / PvpEventCombatFinishResultVO / GuildFriendlyCombatFinishResult.
        private JObject PvpFinish(PvpBattle battle)
        {
            long winnerId = battle.Js.Evaluate("cm.status").AsNumber() == 1 ? battle.AttackerId : battle.DefenderId;
            var result = new JObject { ["winnerId"] = winnerId, ["challenger"] = battle.Challenger, ["rivaler"] = battle.Rivaler,
                ["combatInitDataVo"] = JObject.Parse(battle.Js.Evaluate("JSON.stringify(cm.initData)").AsString()) };
            if ((int)battle.Game["type"] == COMBAT_TYPE_WEEKLY_EVENT)
            {
                result["dashboard"] = PvpEventFinish((string)battle.Game["activityId"], winnerId == _state.ActorId);
                return result;
            }
            if ((int)battle.Game["type"] != COMBAT_TYPE_PVP_LADDER_BASIC)
            {
                result["game"] = battle.Game.DeepClone();
                return result;
            }
            JObject dashboard = LadderState;
            int change = winnerId == _state.ActorId ? 20 : -10;
            Dictionary<string, object> grade = LadderGrade((double)dashboard["score"]);
            dashboard["score"] = (double)dashboard["score"] + change;
            dashboard["seasonCombatCount"] = (int)dashboard["seasonCombatCount"] + 1;
            // The rival's heroes the player (the ladder's attacker) killed count toward the day's chest, from the time
            // the next one may be earned until it is.
            JObject kills = (JObject)dashboard["dailyKillCount"];
            if ((long)kills["time"] <= Now() && string.IsNullOrEmpty((string)dashboard["dailyChestCode"]))
            {
                kills["value"] = (int)kills["value"] + PvpDead(battle, 2);
                if ((int)kills["value"] >= LadderConfig("LADDER_DAILY_KILLING_REQUIRED"))
                {
                    dashboard["dailyChestCode"] = (string)grade["daily_chest_code"];
                }
            }
            dashboard["combatGame"] = null;
            result["scoreChange"] = change;
            result["rewards"] = winnerId == _state.ActorId ? LadderWinRewards(grade, result) : new JArray();
            result["dashboard"] = dashboard.DeepClone();
            JObject init = (JObject)result["combatInitDataVo"];
            Func<string, JToken, string> team = (side, actor) => new JObject
            {
                ["actor"] = actor.DeepClone(),
                ["form"] = new JArray(init[side]["members"].Select(m => new JObject { ["mercenaryId"] = m["prototypeId"], ["x"] = m["x"], ["y"] = m["y"], ["level"] = m["level"] })),
            }.ToString(Newtonsoft.Json.Formatting.None);
            ((JArray)_state.Dashboards["ladderCombats"]).Add(new JObject
            {
                ["id"] = long.Parse((string)battle.Game["id"]), ["combatType"] = 0, ["seasonId"] = dashboard["currentSeason"]["id"], ["pvpGameId"] = battle.Game["id"],
                ["attackerId"] = battle.AttackerId, ["defenderId"] = battle.DefenderId, ["opponent"] = battle.Rivaler.DeepClone(), ["siteId"] = init["initMap"]["siteId"],
                ["status"] = winnerId == battle.AttackerId ? 1 : 2, ["startTime"] = Now(), ["ranking"] = dashboard["ranking"], ["score"] = dashboard["score"],
                ["scoreChange"] = change, ["attackTeam"] = team("initTeamAttack", battle.Challenger), ["defendTeam"] = team("initTeamDefense", battle.Rivaler),
            });
            return result;
        }
    }
}
