// Stand-in for the game's servers: player against player (ranked ladder, arena, mine arena, replays and the video wall).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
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

        // PvpErrorCode of the ladder's match answers.
        private const int PVP_OK = 0;
        private const int PVP_MATCH_NOT_EXISTS = 40003;
        private const int PVP_IN_COMBAT = 40004;

        private const int COMBAT_TYPE_ARENA = 1;
        private const int COMBAT_TYPE_PVP_LADDER_BASIC = 2;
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
            JArray form = PvpFormUnits(f["form"]);
            if (form.Count == 0)
            {
                throw new ServerError(LADDER_NO_FORM, "no heroes in the form");
            }
            JObject rival = (JObject)_state.Dashboards["ladderRival"];
            int siteId = int.TryParse(f["siteId"], out int site) && site > 0 ? site : (int)dashboard["siteId"];
            string gameId = (_nextGameId++).ToString();
            JObject combatGame = new JObject
            {
                ["game"] = new JObject
                {
                    ["id"] = gameId,
                    ["type"] = COMBAT_TYPE_PVP_LADDER_BASIC,
                    ["subtype"] = 0,
                    ["activityId"] = dashboard["currentSeason"]["id"].ToString(),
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
            JObject me = (JObject)BoardEntry(0, (double)dashboard["score"])["actor"];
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
            JToken open = LadderState["combatGame"];
            if (open == null || open.Type != JTokenType.Object || (string)open["game"]["id"] != (string)init["gameId"])
            {
                throw new ServerError(PVP_MATCH_NOT_EXISTS, "no such game " + init["gameId"]);
            }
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
                ["changes"] = new JObject { ["money"] = new JObject { [PVP_GOLD.ToString()] = _state.Actor["money"][PVP_GOLD.ToString()] } },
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
            return Result(new JObject
            {
                ["combat"] = new JObject { ["id"] = combatId, ["type"] = COMBAT_TYPE_ARENA, ["siteId"] = ArenaState["siteId"] },
                ["dashboard"] = ArenaState.DeepClone(),
                ["rankingBonus"] = 0,
            });
        }

        // ---- mine arena ----

        private JObject MineState
        {
            get { return (JObject)_state.Dashboards["mineDashboard"]; }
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
        // The battle is decided here and applied at once: the stronger team (the sum of its heroes' levels) wins; a winning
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
            int attackPower = PvpTeam(_state.ActorId, (string)_state.Actor["name"], units)["members"].Sum(m => (int)m["level"]);
            string defenceTeam = (string)defender["team"];
            int defencePower = string.IsNullOrEmpty(defenceTeam) ? 0 : JObject.Parse(defenceTeam)["members"].Sum(m => (int)m["level"]);
            bool won = attackPower > defencePower;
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
            var rands = new JArray(Enumerable.Range(1, 20).Select(i => (JToken)Math.Round(i / 21.0, 4)));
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
                ["changes"] = new JObject { ["money"] = new JObject { [PVP_GOLD.ToString()] = _state.Actor["money"][PVP_GOLD.ToString()] } },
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
                replays.Add(new JObject
                {
                    ["id"] = combat["id"],
                    ["likes"] = 0,
                    ["liked"] = false,
                    ["replayed"] = false,
                    ["uploadTime"] = Now(),
                    ["attackerTeam"] = new JObject { ["actor"] = BoardEntry(0, (double)LadderState["score"])["actor"] },
                    ["defenderTeam"] = new JObject { ["actor"] = combat["opponent"].DeepClone() },
                });
            }
            return Result(true);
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

        // cmd=getCombatRecord (gameId, gameType): the record of a battle on the wall. Result<string>.
        [GameCommand("getCombatRecord")]
        private JToken GetCombatRecord(NameValueCollection f)
        {
            JObject replay = FindReplay(f["gameId"]);
            return Result(new JObject
            {
                ["gameId"] = replay["id"],
                ["gameType"] = f["gameType"],
                ["attacker"] = replay["attackerTeam"]["actor"].DeepClone(),
                ["defender"] = replay["defenderTeam"]["actor"].DeepClone(),
            }.ToString(Newtonsoft.Json.Formatting.None));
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
                throw new ServerError(PVP_NOT_ENOUGH_MONEY, "not enough of currency " + currency);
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
    }
}
