// Stand-in for the game's servers: the auto-chess mode (matching and battle on HTTP polling), the PvP events and
// Twitch tournaments, and the tutorial's saved progress. Config: dashboards.autoChess / pvpEvents / twitch of the seed.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal partial class Commands
    {
        // The codes AutoChessViewModel.ErrorDispose answers with a state check.
        public const int CHESS_NO_MESSAGE = -1;
        public const int CHESS_BAD_SESSION = 10006;
        public const int CHESS_BAD_STATE = 50022;
        public const int CHESS_BAD_CARD = 50019;
        public const int EVENT_LOCKED = 60001;
        public const int EVENT_NOT_JOINED = 60002;
        public const int EVENT_NO_CRYSTAL = 60003;
        public const int EVENT_BAD_TWITCH_CODE = 60004;

        // ---- auto-chess: the player's place in the mode ----

        private string _chessSession;
        private string _chessStatus = "JOIN";
        private int _chessMsgId;
        private int _chessScore;
        private int _chessNextCardId = 1;
        private int _chessDealIndex;
        private JObject _chessMatching;
        private JObject _chessBattle;
        private List<JObject> _chessPlayers;
        private string _chessPhase;
        private long _chessPhaseEnd;
        private JObject _chessLastResult;
        private JObject _chessChanges;

        private JObject ChessConfig
        {
            get { return (JObject)_state.Dashboards["autoChess"]; }
        }

        private long ChessMillis(string key)
        {
            return (long)((double)ChessConfig[key] * 1000);
        }

        // cmd=autoChessCheckState: Result<AutoChestState>, the session (made on the first check) and the state as a JSON
        // string. A battle reported over is closed here: its rank moves the score and the player is back in the lobby.
        [GameCommand("autoChessCheckState")]
        private JToken AutoChessCheckState(NameValueCollection f)
        {
            if (_chessSession == null)
            {
                _chessSession = PlayerState.NewSession();
            }
            AdvanceChess();
            if (_chessStatus == "BATTLE" && _chessPhase == "OVER")
            {
                CloseChessBattle();
            }
            return Result(new JObject
            {
                ["session"] = _chessSession,
                ["state"] = ChessStatusVO().ToString(Newtonsoft.Json.Formatting.None),
            });
        }

        // cmd=autoChessMatch: enters the matching room alone; the other players come in with the polls.
        [GameCommand("autoChessMatch")]
        private JToken AutoChessMatch(NameValueCollection f)
        {
            StartChessMatching(JObject.Parse(f["match"] ?? "{}"), false);
            return ChessStatusVO();
        }

        // cmd=autoChessStartRobotMatch: the training match, the room filled with robots at once.
        [GameCommand("autoChessStartRobotMatch")]
        private JToken AutoChessStartRobotMatch(NameValueCollection f)
        {
            StartChessMatching(JObject.Parse(f["match"] ?? "{}"), true);
            return ChessStatusVO();
        }

        // cmd=autoChessMatchPoll: one robot more in the room each poll; a full room is matched.
        [GameCommand("autoChessMatchPoll")]
        private JToken AutoChessMatchPoll(NameValueCollection f)
        {
            CheckChessSession(f["session"]);
            if (_chessStatus != "MATCHING" || (string)_chessMatching["topic"] != f["topic"])
            {
                throw new ServerError(CHESS_BAD_STATE, "not matching in " + f["topic"]);
            }
            AddChessRobot();
            return ChessStatusVO();
        }

        // cmd=autoChessCancelMatch: leaves the room, back in the lobby.
        [GameCommand("autoChessCancelMatch")]
        private JToken AutoChessCancelMatch(NameValueCollection f)
        {
            CheckChessSession(f["session"]);
            if (_chessStatus != "MATCHING")
            {
                throw new ServerError(CHESS_BAD_STATE, "not matching");
            }
            _chessStatus = "JOIN";
            _chessMatching = null;
            _chessPlayers = null;
            _chessMsgId++;
            return ChessStatusVO();
        }

        // cmd=autoChessBattleStart: the matched battle begins: first round, cards dealt, the preparing clock runs.
        [GameCommand("autoChessBattleStart")]
        private JToken AutoChessBattleStart(NameValueCollection f)
        {
            CheckChessSession(f["session"]);
            CheckChessTopic(f["topic"], "MATCHING_SUCCEED", "BATTLE");
            if (_chessStatus == "MATCHING_SUCCEED")
            {
                _chessStatus = "BATTLE";
                _chessBattle["round"] = 0;
                StartChessRound();
            }
            return ChessStatusVO();
        }

        // cmd=autoChessBattlePoll: the state when it changed since msgId, else error -1 (poll again).
        [GameCommand("autoChessBattlePoll")]
        private JToken AutoChessBattlePoll(NameValueCollection f)
        {
            CheckChessSession(f["session"]);
            CheckChessTopic(f["topic"], "BATTLE");
            AdvanceChess();
            int msgId;
            int.TryParse(f["msgId"], out msgId);
            if (msgId >= _chessMsgId)
            {
                throw new ServerError(CHESS_NO_MESSAGE, "no message");
            }
            return ChessStatusVO();
        }

        // cmd=autoChessMoveCard: a hand or formation card to a slot of the player's base; the hero standing there goes back to the hand.
        [GameCommand("autoChessMoveCard")]
        private JToken AutoChessMoveCard(NameValueCollection f)
        {
            JObject move = JObject.Parse(f["moveCard"] ?? "{}");
            JObject me = PreparingMe(f["topic"], (string)move["session"]);
            JObject card = FindCard(me, (int)move["cardId"], "handCards", "formation");
            int x = (int)Math.Round((double)move["x"]);
            int y = (int)Math.Round((double)move["y"]);
            if (!ChessBase().Any(c => (int)c["x"] == x && (int)c["y"] == y))
            {
                throw new ServerError(CHESS_BAD_CARD, "no slot of the player at " + x + "," + y);
            }
            JArray formation = (JArray)me["formation"];
            JArray hand = (JArray)me["handCards"];
            JObject standing = formation.Cast<JObject>().FirstOrDefault(c => (int)c["x"] == x && (int)c["y"] == y && c != card);
            if (standing != null)
            {
                standing.Remove();
                PlaceCard(standing, -1, -1);
                hand.Add(standing);
            }
            if (card.Parent == hand)
            {
                card.Remove();
                formation.Add(card);
            }
            PlaceCard(card, x, y);
            return ChessChanged(me);
        }

        // cmd=autoChessSwapCard: two formation cards change places.
        [GameCommand("autoChessSwapCard")]
        private JToken AutoChessSwapCard(NameValueCollection f)
        {
            JObject swap = JObject.Parse(f["swapCard"] ?? "{}");
            JObject me = PreparingMe(f["topic"], (string)swap["session"]);
            int[] ids = swap["cardIds"].ToObject<int[]>();
            if (ids.Length != 2)
            {
                throw new ServerError(CHESS_BAD_CARD, "two cards are swapped");
            }
            JObject a = FindCard(me, ids[0], "formation");
            JObject b = FindCard(me, ids[1], "formation");
            int ax = (int)a["x"], ay = (int)a["y"];
            PlaceCard(a, (int)b["x"], (int)b["y"]);
            PlaceCard(b, ax, ay);
            return ChessChanged(me);
        }

        // cmd=autoChessCombineCard: the materials (hand or formation cards) make the formula's product; a joker stands in for one
        // material of its star or lower. The product takes the place of the first material.
        [GameCommand("autoChessCombineCard")]
        private JToken AutoChessCombineCard(NameValueCollection f)
        {
            JObject combine = JObject.Parse(f["combineCard"] ?? "{}");
            JObject me = PreparingMe(f["topic"], (string)combine["session"]);
            JObject formula = (JObject)ChessConfig["formulas"][(string)combine["formulaId"]];
            if (formula == null)
            {
                throw new ServerError(CHESS_BAD_CARD, "no formula " + combine["formulaId"]);
            }
            var materials = new List<JObject>();
            foreach (int id in combine["materialIds"].ToObject<int[]>())
            {
                JObject material = FindCard(me, id, "handCards", "formation");
                if (materials.Contains(material))
                {
                    throw new ServerError(CHESS_BAD_CARD, "card " + id + " given twice");
                }
                materials.Add(material);
            }
            var needed = formula["materials"].ToObject<List<int>>();
            int jokers = 0;
            foreach (JObject material in materials)
            {
                int prototype = (int)material["prototypeId"];
                if (!needed.Remove(prototype))
                {
                    JObject info = ChessCard(prototype);
                    if ((int)info["type"] != 2)
                    {
                        throw new ServerError(CHESS_BAD_CARD, "card " + material["id"] + " is no material of formula " + combine["formulaId"]);
                    }
                    jokers++;
                }
            }
            // The jokers stand in for the materials still missing, each for one of a star it covers.
            foreach (JObject joker in materials.Where(m => (int)ChessCard((int)m["prototypeId"])["type"] == 2))
            {
                int star = (int)ChessCard((int)joker["prototypeId"])["star"];
                int index = needed.FindIndex(p => (int)ChessCard(p)["star"] <= star);
                if (index < 0)
                {
                    throw new ServerError(CHESS_BAD_CARD, "the joker covers no material left");
                }
                needed.RemoveAt(index);
            }
            if (needed.Count > 0)
            {
                throw new ServerError(CHESS_BAD_CARD, "materials missing for formula " + combine["formulaId"]);
            }
            JObject first = materials[0];
            JArray into = (JArray)first.Parent;
            int x = (int)first["x"], y = (int)first["y"];
            materials.ForEach(m => m.Remove());
            JObject product = NewChessCard((int)formula["product"]);
            PlaceCard(product, x, y);
            into.Add(product);
            return ChessChanged(me);
        }

        // cmd=autoChessAbandonCard: a hand card is dropped (kept aside until the round ends).
        [GameCommand("autoChessAbandonCard")]
        private JToken AutoChessAbandonCard(NameValueCollection f)
        {
            JObject me = PreparingMe(f["topic"], f["session"]);
            JObject card = FindCard(me, ChessInt(f["cardId"]), "handCards");
            card.Remove();
            ((JArray)me["droppingCards"]).Add(card);
            return ChessChanged(me);
        }

        // cmd=autoChessRestoreCard: a dropped card comes back to the hand.
        [GameCommand("autoChessRestoreCard")]
        private JToken AutoChessRestoreCard(NameValueCollection f)
        {
            JObject me = PreparingMe(f["topic"], f["session"]);
            JObject card = FindCard(me, ChessInt(f["cardId"]), "droppingCards");
            card.Remove();
            ((JArray)me["handCards"]).Add(card);
            return ChessChanged(me);
        }

        // cmd=autoChessHandsOff: the player is ready; when every living player is, the fight begins.
        [GameCommand("autoChessHandsOff")]
        private JToken AutoChessHandsOff(NameValueCollection f)
        {
            JObject me = PreparingMe(f["topic"], f["session"]);
            if (HandCardsLimit(me))
            {
                throw new ServerError(CHESS_BAD_CARD, "too many hand cards");
            }
            me["handsOff"] = true;
            _chessMsgId++;
            AdvanceChess();
            return ChessStatusVO();
        }

        // cmd=autoChessRobCard: in the raiding phase the winner of the round takes one card of his opponent's hand.
        [GameCommand("autoChessRobCard")]
        private JToken AutoChessRobCard(NameValueCollection f)
        {
            CheckChessSession(f["session"]);
            CheckChessTopic(f["topic"], "BATTLE");
            AdvanceChess();
            JObject me = ChessMe();
            if (_chessPhase != "RAIDING" || me["robbed"] != null || _chessLastResult == null || !(bool)_chessLastResult["combatStatus"]["win"])
            {
                throw new ServerError(CHESS_BAD_STATE, "no card to rob now");
            }
            JObject opponent = ChessPlayer((string)me["opponentId"]);
            JObject card = FindCard(opponent, ChessInt(f["cardId"]), "handCards");
            card.Remove();
            PlaceCard(card, -1, -1);
            ((JArray)me["handCards"]).Add(card);
            me["robbed"] = true;
            _chessMsgId++;
            return ChessStatusVO();
        }

        // cmd=autoChessSurrender: the player leaves the battle; it is over for him, ranked after those still living.
        [GameCommand("autoChessSurrender")]
        private JToken AutoChessSurrender(NameValueCollection f)
        {
            CheckChessSession(f["session"]);
            CheckChessTopic(f["topic"], "BATTLE");
            AdvanceChess();
            JObject me = ChessMe();
            if (_chessPhase != "OVER")
            {
                me["hp"] = 0;
                KillChessPlayers();
            }
            return ChessStatusVO();
        }

        // ---- auto-chess: the state machine ----

        private void StartChessMatching(JObject match, bool robots)
        {
            CheckChessSession((string)match["session"]);
            if (_chessStatus != "JOIN" && _chessStatus != "NONE")
            {
                throw new ServerError(CHESS_BAD_STATE, "already " + _chessStatus);
            }
            if (!(bool)ChessConfig["open"])
            {
                _chessStatus = "CLOSE";
                _chessMsgId++;
                return;
            }
            _chessStatus = "MATCHING";
            _chessPlayers = new List<JObject> { NewChessPlayer(ChessActor()) };
            _chessMatching = new JObject
            {
                ["topic"] = "match-" + PlayerState.NewSession(),
                ["maxPlayerAmount"] = ChessConfig["maxPlayerAmount"],
            };
            _chessMsgId++;
            if (robots)
            {
                while (_chessStatus == "MATCHING")
                {
                    AddChessRobot();
                }
            }
        }

        private void AddChessRobot()
        {
            int max = (int)ChessConfig["maxPlayerAmount"];
            JArray robots = (JArray)ChessConfig["robots"];
            if (_chessPlayers.Count < max)
            {
                _chessPlayers.Add(NewChessPlayer((JObject)robots[(_chessPlayers.Count - 1) % robots.Count].DeepClone()));
                _chessMsgId++;
            }
            if (_chessPlayers.Count >= max)
            {
                _chessStatus = "MATCHING_SUCCEED";
                _chessBattle = new JObject
                {
                    ["id"] = "AC" + _chessMsgId + DateTime.UtcNow.ToString("HHmmss"),
                    ["topic"] = "battle-" + PlayerState.NewSession(),
                    ["siteMapId"] = ChessConfig["siteMapId"],
                    ["maxPlayerAmount"] = max,
                    ["round"] = 0,
                };
                _chessPhase = "PREPARING";
                _chessPhaseEnd = long.MaxValue;
            }
        }

        private JObject NewChessPlayer(JObject actorInfo)
        {
            return new JObject
            {
                ["actorInfo"] = actorInfo,
                ["hp"] = ChessConfig["hp"],
                ["maxHp"] = ChessConfig["hp"],
                ["maxHandCards"] = ChessConfig["maxHandCards"],
                ["handsOff"] = false,
                ["finalRank"] = 0,
                ["totalWins"] = 0,
                ["totalLosses"] = 0,
                ["winningStreak"] = 0,
                ["losingStreak"] = 0,
                ["handCards"] = new JArray(),
                ["droppingCards"] = new JArray(),
                ["formation"] = new JArray(),
            };
        }

        private JObject ChessActor()
        {
            JObject actor = _state.Actor;
            return new JObject
            {
                ["id"] = _state.ActorId.ToString(),
                ["name"] = actor["name"],
                ["level"] = actor["level"],
                ["face"] = actor["face"],
                ["title"] = actor["title"],
                ["country"] = actor["country"],
                ["serverName"] = _state.Account["server"]["name"],
                ["score"] = _chessScore,
            };
        }

        // A new round: dropped cards are gone, each living player is dealt his cards, the preparing clock starts.
        private void StartChessRound()
        {
            _chessBattle["round"] = (int)_chessBattle["round"] + 1;
            var newCards = new JArray();
            foreach (JObject player in LivingChessPlayers())
            {
                player["droppingCards"] = new JArray();
                player["handsOff"] = false;
                player.Remove("robbed");
                for (int i = 0; i < (int)ChessConfig["dealCards"]; i++)
                {
                    JObject card = NewChessCard((int)ChessConfig["deck"][_chessDealIndex++ % ((JArray)ChessConfig["deck"]).Count]);
                    PlaceCard(card, -1, -1);
                    ((JArray)player["handCards"]).Add(card);
                    if (player == ChessMe())
                    {
                        newCards.Add(card.DeepClone());
                    }
                }
            }
            PairChessPlayers();
            _chessChanges = new JObject { ["newCards"] = new JObject { ["handCards"] = newCards, ["bonusCards"] = new JArray(), ["formationCards"] = new JArray() } };
            SetChessPhase("PREPARING", ChessMillis("preparingSeconds"));
        }

        // The opponents of the round: the player meets another one each round; the others meet in turn, an odd one
        // meets himself (rests).
        private void PairChessPlayers()
        {
            List<JObject> rest = LivingChessPlayers();
            int round = (int)_chessBattle["round"];
            JObject me = ChessMe();
            rest.Remove(me);
            var pairs = new List<JObject[]>();
            if (rest.Count > 0)
            {
                JObject first = rest[(round - 1) % rest.Count];
                rest.Remove(first);
                pairs.Add(new[] { me, first });
            }
            for (int i = 0; i < rest.Count; i += 2)
            {
                pairs.Add(new[] { rest[i], i + 1 < rest.Count ? rest[i + 1] : rest[i] });
            }
            foreach (JObject[] pair in pairs)
            {
                pair[0]["opponentId"] = pair[1]["actorInfo"]["id"];
                pair[1]["opponentId"] = pair[0]["actorInfo"]["id"];
            }
        }

        private void SetChessPhase(string phase, long millis)
        {
            _chessPhase = phase;
            _chessPhaseEnd = millis == long.MaxValue ? long.MaxValue : Now() + millis;
            _chessMsgId++;
        }

        // Moves the battle on by the clock and the players' readiness: preparing ends when all are ready or its time is
        // out (the late are made ready: the robots place their hands); the fight is resolved; the raid gives the winners
        // a card of their opponents; then the next round, until one player lives.
        private void AdvanceChess()
        {
            if (_chessStatus != "BATTLE")
            {
                return;
            }
            for (int guard = 0; guard < 8; guard++)
            {
                long now = Now();
                if (_chessPhase == "PREPARING")
                {
                    // The robots are ready at once; the player when he says so, or when his time is out.
                    if (!(bool)ChessMe()["handsOff"] && now < _chessPhaseEnd)
                    {
                        return;
                    }
                    foreach (JObject player in LivingChessPlayers())
                    {
                        if (player != ChessMe())
                        {
                            PlaceRobotHand(player);
                        }
                        player["handsOff"] = true;
                    }
                    FightChessRound();
                    SetChessPhase("FIGHTING", ChessMillis("fightingSeconds"));
                }
                else if (_chessPhase == "FIGHTING" && now >= _chessPhaseEnd)
                {
                    KillChessPlayers();
                    if (_chessPhase == "OVER")
                    {
                        return;
                    }
                    SetChessPhase("RAIDING", ChessMillis("raidingSeconds"));
                }
                else if (_chessPhase == "RAIDING" && (now >= _chessPhaseEnd || ChessMe()["robbed"] != null))
                {
                    StartChessRound();
                }
                else
                {
                    return;
                }
            }
        }

        // The robot puts its best hero cards on its slots.
        private void PlaceRobotHand(JObject robot)
        {
            JArray hand = (JArray)robot["handCards"];
            JArray formation = (JArray)robot["formation"];
            List<JToken> slots = ChessBase().Where(s => !formation.Any(c => (int)c["x"] == (int)s["x"] && (int)c["y"] == (int)s["y"])).ToList();
            // Jokers only stand in for a material when combining: they have no monster to stand on the board.
            foreach (JObject card in hand.Cast<JObject>().Where(c => (int)ChessCard((int)c["prototypeId"])["type"] != 2).OrderByDescending(c => CardPower(c)).ToList())
            {
                if (slots.Count == 0)
                {
                    break;
                }
                card.Remove();
                PlaceCard(card, (int)slots[0]["x"], (int)slots[0]["y"]);
                slots.RemoveAt(0);
                formation.Add(card);
            }
        }

        // Each living player fights the next living one (in turn); the weaker formation loses life by the stronger's size.
        private void FightChessRound()
        {
            var pairs = new List<JObject[]>();
            foreach (JObject player in LivingChessPlayers())
            {
                JObject other = ChessPlayer((string)player["opponentId"]);
                if (player != other && !pairs.Any(p => p[0] == other))
                {
                    pairs.Add(new[] { player, other });
                }
            }
            foreach (JObject[] pair in pairs)
            {
                JObject a = pair[0], b = pair[1];
                int powerA = FormationPower(a), powerB = FormationPower(b);
                bool aWins = powerA >= powerB;
                JObject winner = aWins ? a : b, loser = aWins ? b : a;
                loser["hp"] = Math.Max(0, (int)loser["hp"] - 2 - ((JArray)winner["formation"]).Count);
                Streak(winner, true);
                Streak(loser, false);
                if (a == ChessMe() || b == ChessMe())
                {
                    JObject other = a == ChessMe() ? b : a;
                    _chessLastResult = new JObject
                    {
                        ["opponent"] = other["actorInfo"].DeepClone(),
                        ["attackerCards"] = ChessMe()["formation"].DeepClone(),
                        ["defenderCards"] = other["formation"].DeepClone(),
                        ["combatStatus"] = new JObject
                        {
                            ["win"] = winner == ChessMe(),
                            ["attackTeam"] = RoleStatuses(ChessMe()),
                            ["defenseTeam"] = RoleStatuses(other),
                        },
                    };
                }
                foreach (JObject player in new[] { a, b })
                {
                    player["lastFormation"] = player["formation"].DeepClone();
                }
            }
            _chessChanges = null;
        }

        private static void Streak(JObject player, bool win)
        {
            string total = win ? "totalWins" : "totalLosses";
            player[total] = (int)player[total] + 1;
            player["winningStreak"] = win ? (int)player["winningStreak"] + 1 : 0;
            player["losingStreak"] = win ? 0 : (int)player["losingStreak"] + 1;
        }

        private JArray RoleStatuses(JObject player)
        {
            var roles = new JArray();
            foreach (JObject card in player["formation"])
            {
                roles.Add(new JObject { ["id"] = card["id"], ["hp"] = 0, ["ap"] = 0, ["maxHp"] = 0, ["dmgDone"] = CardPower(card) });
            }
            return roles;
        }

        // The dead are ranked after the living (the first to die last); when the player or all others are dead the battle is over.
        private void KillChessPlayers()
        {
            List<JObject> living = LivingChessPlayers();
            foreach (JObject player in _chessPlayers.Where(p => (int)p["hp"] <= 0 && (int)p["finalRank"] == 0))
            {
                player["finalRank"] = living.Count + 1;
            }
            if (living.Count <= 1 || (int)ChessMe()["hp"] <= 0)
            {
                int rank = 1;
                foreach (JObject player in living.OrderByDescending(p => (int)p["hp"]))
                {
                    player["finalRank"] = rank++;
                }
                _chessPhase = "OVER";
                _chessPhaseEnd = long.MaxValue;
            }
            _chessMsgId++;
        }

        // The battle reported over: the score moves by the rank, the player is back in the lobby.
        private void CloseChessBattle()
        {
            int rank = (int)ChessMe()["finalRank"];
            JArray points = (JArray)ChessConfig["rankScores"];
            _chessScore = Math.Max(0, _chessScore + (int)points[Math.Min(rank, points.Count) - 1]);
            _chessStatus = "JOIN";
            _chessMatching = null;
            _chessBattle = null;
            _chessPlayers = null;
            _chessLastResult = null;
            _chessChanges = null;
            _chessMsgId++;
        }

        // ---- auto-chess: helpers ----

        private JObject ChessStatusVO()
        {
            var vo = new JObject
            {
                ["status"] = _chessStatus,
                ["msgId"] = _chessMsgId,
                ["score"] = _chessScore,
                ["handCardsLimit"] = false,
                ["actorInfo"] = ChessActor(),
            };
            if (_chessMatching != null)
            {
                JObject matching = (JObject)_chessMatching.DeepClone();
                matching["players"] = new JArray(_chessPlayers.Select(p => new JObject { ["actorInfo"] = p["actorInfo"].DeepClone() }));
                vo["matching"] = matching;
            }
            if (_chessBattle != null)
            {
                JObject battle = (JObject)_chessBattle.DeepClone();
                battle["status"] = _chessPhase;
                battle["timeTillNextPhase"] = _chessPhaseEnd == long.MaxValue ? 0 : Math.Max(0, _chessPhaseEnd - Now());
                battle["players"] = new JArray(_chessPlayers.Select(BattlePlayerVO));
                battle["deadPlayers"] = new JArray(_chessPlayers.Where(p => (int)p["hp"] <= 0).Select(BattlePlayerVO));
                vo["battle"] = battle;
                if (_chessStatus == "BATTLE")
                {
                    vo["handCardsLimit"] = HandCardsLimit(ChessMe());
                }
            }
            if (_chessChanges != null)
            {
                vo["changes"] = _chessChanges.DeepClone();
            }
            if (_chessLastResult != null)
            {
                vo["lastCombatResult"] = _chessLastResult.DeepClone();
            }
            return vo;
        }

        private JObject BattlePlayerVO(JObject player)
        {
            JObject vo = (JObject)player.DeepClone();
            vo.Remove("opponentId");
            vo.Remove("robbed");
            JToken opponentId = player["opponentId"];
            if (opponentId != null)
            {
                JObject opponent = (JObject)ChessPlayer((string)opponentId).DeepClone();
                opponent.Remove("opponentId");
                opponent.Remove("robbed");
                vo["opponent"] = opponent;
            }
            return vo;
        }

        private bool HandCardsLimit(JObject player)
        {
            return ((JArray)player["handCards"]).Count > (int)player["maxHandCards"];
        }

        private List<JObject> LivingChessPlayers()
        {
            return _chessPlayers.Where(p => (int)p["hp"] > 0).ToList();
        }

        private JObject ChessMe()
        {
            return _chessPlayers[0];
        }

        private JObject ChessPlayer(string id)
        {
            return _chessPlayers.First(p => (string)p["actorInfo"]["id"] == id);
        }

        // The player in the preparing phase of the battle of the topic, for the commands that change his cards.
        private JObject PreparingMe(string topic, string session)
        {
            CheckChessSession(session);
            CheckChessTopic(topic, "BATTLE");
            AdvanceChess();
            if (_chessPhase != "PREPARING" || (bool)ChessMe()["handsOff"])
            {
                throw new ServerError(CHESS_BAD_STATE, "not preparing");
            }
            return ChessMe();
        }

        private JToken ChessChanged(JObject me)
        {
            _chessMsgId++;
            return ChessStatusVO();
        }

        private void CheckChessSession(string session)
        {
            if (_chessSession == null || session != _chessSession)
            {
                throw new ServerError(CHESS_BAD_SESSION, "auto-chess session not valid");
            }
        }

        private void CheckChessTopic(string topic, params string[] statuses)
        {
            if (!statuses.Contains(_chessStatus) || _chessBattle == null || (string)_chessBattle["topic"] != topic)
            {
                throw new ServerError(CHESS_BAD_STATE, "no battle " + topic + " (" + _chessStatus + ")");
            }
        }

        private JObject FindCard(JObject player, int id, params string[] places)
        {
            foreach (string place in places)
            {
                JObject card = player[place].Cast<JObject>().FirstOrDefault(c => (int)c["id"] == id);
                if (card != null)
                {
                    return card;
                }
            }
            throw new ServerError(CHESS_BAD_CARD, "no card " + id + " in " + string.Join("/", places));
        }

        private JObject NewChessCard(int prototypeId)
        {
            ChessCard(prototypeId);
            return new JObject { ["id"] = _chessNextCardId++, ["prototypeId"] = prototypeId, ["x"] = -1, ["y"] = -1, ["forbidden"] = false };
        }

        private static void PlaceCard(JObject card, int x, int y)
        {
            card["x"] = x;
            card["y"] = y;
        }

        private JObject ChessCard(int prototypeId)
        {
            JObject card = (JObject)ChessConfig["cards"][prototypeId.ToString()];
            if (card == null)
            {
                throw new ServerError(CHESS_BAD_CARD, "no mahjong card " + prototypeId);
            }
            return card;
        }

        private int CardPower(JToken card)
        {
            JObject info = ChessCard((int)card["prototypeId"]);
            return (int)info["rarity"] * 10 + (int)info["star"];
        }

        private int FormationPower(JObject player)
        {
            return player["formation"].Sum(c => CardPower(c));
        }

        private JArray ChessBase()
        {
            return (JArray)ChessConfig["base"];
        }

        private static int ChessInt(string text)
        {
            int value;
            if (!int.TryParse(text, out value))
            {
                throw new ServerError(CHESS_BAD_CARD, "not a number: " + text);
            }
            return value;
        }

        // ---- PvP events (weekly and classic challenges): initial.pvpEventDashboard holds the player's events ----

        private JObject PvpEventDashboard()
        {
            return (JObject)_state.Initial["pvpEventDashboard"];
        }

        private JObject ActorPvpEvent(string eventId)
        {
            JObject vo = (JObject)PvpEventDashboard()["record"]["events"][eventId ?? string.Empty];
            if (vo == null)
            {
                throw new ServerError(EVENT_NOT_JOINED, "no event " + eventId);
            }
            return vo;
        }

        // cmd=pvpEventDashboard: Result<ActorPvpEventDashboard>.
        [GameCommand("pvpEventDashboard")]
        private JToken PvpEventDashboardCmd(NameValueCollection f)
        {
            return Result(PvpEventDashboard().DeepClone());
        }

        // cmd=joinPvpEvent: enters an open, unlocked event with a free chance or for its ticket: fresh lives, no credit yet.
        [GameCommand("joinPvpEvent")]
        private JToken JoinPvpEvent(NameValueCollection f)
        {
            JObject vo = ActorPvpEvent(f["eventId"]);
            JObject pvpEvent = (JObject)vo["pvpEvent"];
            long now = Now();
            if ((int)vo["lockStatus"] != 1)
            {
                throw new ServerError(EVENT_LOCKED, (string)pvpEvent["lockMessage"]);
            }
            if (now < (long)vo["beginTime"] || now >= (long)vo["endTime"] || (int)vo["ticketStatus"] != 0)
            {
                throw new ServerError(EVENT_LOCKED, "the event cannot be entered now");
            }
            JObject changes = null;
            if (f["free"] == "true")
            {
                if ((int)vo["ticketCount"] >= (int)pvpEvent["freeChance"])
                {
                    throw new ServerError(EVENT_NO_CRYSTAL, "no free chance left");
                }
            }
            else
            {
                string currency = pvpEvent["ticketPrice"]["currencyId"].ToString();
                long price = (long)pvpEvent["ticketPrice"]["amount"];
                JObject money = (JObject)_state.Actor["money"];
                if ((long)money[currency] < price)
                {
                    throw new ServerError(EVENT_NO_CRYSTAL, "not enough crystal");
                }
                money[currency] = (long)money[currency] - price;
                changes = new JObject { ["money"] = new JObject { [currency] = money[currency] } };
                vo["ticketPurchaseTime"] = now;
            }
            vo["ticketStatus"] = 1;
            vo["ticketCount"] = (int)vo["ticketCount"] + 1;
            vo["life"] = pvpEvent["life"];
            vo["credit"] = 0;
            vo["combatCount"] = 0;
            vo["bonusRewardCredit"] = 0;
            vo["chest"] = null;
            JObject answer = Result(vo.DeepClone());
            if (changes != null)
            {
                answer["changes"] = changes;
            }
            return answer;
        }

        // cmd=claimPvpEventBonus: the bonus of a credit the player has reached, once.
        [GameCommand("claimPvpEventBonus")]
        private JToken ClaimPvpEventBonus(NameValueCollection f)
        {
            JObject vo = ActorPvpEvent(f["eventId"]);
            int credit = ChessInt(f["credit"]);
            JToken bonus = vo["pvpEvent"]["bonuses"] == null ? null : vo["pvpEvent"]["bonuses"][credit.ToString()];
            if (bonus == null || (int)vo["credit"] < credit || (int)vo["bonusRewardCredit"] >= credit)
            {
                throw new ServerError(EVENT_NOT_JOINED, "no bonus at credit " + credit);
            }
            vo["bonusRewardCredit"] = credit;
            return Result(vo.DeepClone());
        }

        // cmd=openPvpEventChest: the chest the event ended with: its money goes to the player, the event can be entered again.
        [GameCommand("openPvpEventChest")]
        private JToken OpenPvpEventChest(NameValueCollection f)
        {
            JObject vo = ActorPvpEvent(f["eventId"]);
            JToken chest = vo["chest"];
            if (chest == null || chest.Type == JTokenType.Null)
            {
                throw new ServerError(EVENT_NOT_JOINED, "no chest in event " + f["eventId"]);
            }
            JObject money = (JObject)_state.Actor["money"];
            var changed = new JObject();
            var acquisitions = new JArray();
            foreach (KeyValuePair<string, JToken> m in (JObject)chest["moneys"])
            {
                money[m.Key] = (long)(money[m.Key] ?? 0) + (long)m.Value;
                changed[m.Key] = money[m.Key];
                acquisitions.Add(new JObject { ["targetType"] = 4, ["targetId"] = int.Parse(m.Key), ["amount"] = m.Value });
            }
            vo["chest"] = null;
            vo["ticketStatus"] = 0;
            JObject answer = Result(vo.DeepClone());
            answer["changes"] = new JObject { ["acquisitions"] = acquisitions, ["money"] = changed };
            return answer;
        }

        // cmd=choosePvpRandomDeckRewards: the chosen cards join the random deck of the event.
        [GameCommand("choosePvpRandomDeckRewards")]
        private JToken ChoosePvpRandomDeckRewards(NameValueCollection f)
        {
            JObject vo = ActorPvpEvent(f["eventId"]);
            if ((int)vo["ticketStatus"] == 0)
            {
                throw new ServerError(EVENT_NOT_JOINED, "the event is not entered");
            }
            JObject deck = vo["randomDeckModeData"] as JObject ?? new JObject();
            JArray cards = deck["cards"] as JArray ?? new JArray();
            foreach (int id in JArray.Parse(f["cardIds"] ?? "[]").ToObject<int[]>())
            {
                cards.Add(id);
            }
            deck["cards"] = cards;
            vo["randomDeckModeData"] = deck;
            return Result(vo.DeepClone());
        }

        // cmd=pvpEventMatch (eventId, siteId, form): an entered event with lives left matches the form with the seeded
        // rival on the event's battlefield; the game is the events' combatGame. Answers Result<PvpLadderMatchResult>.
        [GameCommand("pvpEventMatch")]
        private JToken PvpEventMatch(NameValueCollection f)
        {
            JObject vo = ActorPvpEvent(f["eventId"]);
            if ((int)vo["ticketStatus"] == 0 || (int)vo["life"] <= 0 || vo["chest"].Type != JTokenType.Null)
            {
                throw new ServerError(EVENT_NOT_JOINED, "the event is not entered");
            }
            return PvpMatch(PvpEventDashboard(), COMBAT_TYPE_WEEKLY_EVENT, f["eventId"], (int)vo["siteId"], f["form"]);
        }

        // An event game's end: a win is a credit, a loss a life; with no life left or the credits at the event's limit,
        // the event ends with the chest of its credit. Answers the events' dashboard.
        private JObject PvpEventFinish(string eventId, bool won)
        {
            JObject vo = ActorPvpEvent(eventId);
            vo["combatCount"] = (int)vo["combatCount"] + 1;
            vo[won ? "credit" : "life"] = (int)vo[won ? "credit" : "life"] + (won ? 1 : -1);
            if ((int)vo["life"] <= 0 || (int)vo["credit"] >= (int)vo["pvpEvent"]["creditLimit"])
            {
                JObject chest = (JObject)vo["pvpEvent"]["chests"][vo["credit"].ToString()];
                var moneys = new JObject();
                foreach (KeyValuePair<string, JToken> money in (JObject)chest["money"])
                {
                    moneys[money.Key] = money.Value["min"];
                }
                vo["chest"] = new JObject { ["chestCode"] = chest["code"], ["moneys"] = moneys, ["mercenaries"] = new JObject() };
            }
            PvpEventDashboard()["combatGame"] = null;
            return (JObject)PvpEventDashboard().DeepClone();
        }

        // cmd=cancelPvpEventMatch: stops looking for an opponent (the stand-in matches at once: none is looked for).
        [GameCommand("cancelPvpEventMatch")]
        private JToken CancelPvpEventMatch(NameValueCollection f)
        {
            ActorPvpEvent(f["eventId"]);
            return Result("ok");
        }

        // cmd=pvpEventCombatHistory: Result<List<WeeklyEventHistoryVo>>, the player's event combats.
        [GameCommand("pvpEventCombatHistory")]
        private JToken PvpEventCombatHistory(NameValueCollection f)
        {
            return Result(_state.Dashboards["pvpEventHistory"].DeepClone());
        }

        // cmd=getWeeklyChallengeRank: Result<WeeklyEventLeaderBoardVO>, the board of the asked event (0: the newest) with the
        // player ranked by his credit.
        [GameCommand("getWeeklyChallengeRank")]
        private JToken GetWeeklyChallengeRank(NameValueCollection f)
        {
            JObject events = (JObject)PvpEventDashboard()["record"]["events"];
            var infos = new JArray();
            foreach (KeyValuePair<string, JToken> e in events)
            {
                infos.Add(new JObject { ["id"] = e.Value["eventId"], ["name"] = e.Value["pvpEvent"]["name"], ["endTime"] = e.Value["endTime"] });
            }
            long eventId;
            long.TryParse(f["eventId"], out eventId);
            if (eventId == 0)
            {
                eventId = events.Properties().Select(p => (long)p.Value["eventId"]).Max();
            }
            JObject vo = ActorPvpEvent(eventId.ToString());
            JObject me = BoardEntry(1, (int)vo["credit"]);
            return Result(new JObject
            {
                ["eventId"] = eventId,
                ["events"] = infos,
                ["myRank"] = me,
                ["topList"] = new JArray(me.DeepClone()),
            });
        }

        // ---- Twitch tournaments: dashboards.twitch holds the tournaments and their access code ----

        private JObject TwitchState()
        {
            JObject record = (JObject)PvpEventDashboard()["record"];
            if (record["twitchTournamentState"] == null || record["twitchTournamentState"].Type == JTokenType.Null)
            {
                record["twitchTournamentState"] = new JObject { ["codeEntered"] = false, ["tournament"] = null, ["score"] = 0, ["rank"] = 0, ["matchId"] = null };
            }
            return (JObject)record["twitchTournamentState"];
        }

        // cmd=postEnterTwitchCode: the access code of the tournaments; a wrong one is refused.
        [GameCommand("postEnterTwitchCode")]
        private JToken PostEnterTwitchCode(NameValueCollection f)
        {
            if (f["code"] != (string)_state.Dashboards["twitch"]["accessCode"])
            {
                throw new ServerError(EVENT_BAD_TWITCH_CODE, "wrong access code");
            }
            TwitchState()["codeEntered"] = true;
            return Result(new JObject { ["twitchTournamentState"] = TwitchState().DeepClone() });
        }

        // cmd=postGetTwitchList: the tournaments open to a player who entered the code.
        [GameCommand("postGetTwitchList")]
        private JToken PostGetTwitchList(NameValueCollection f)
        {
            var list = new JArray();
            if ((bool)TwitchState()["codeEntered"])
            {
                foreach (JToken t in _state.Dashboards["twitch"]["tournaments"])
                {
                    list.Add(t.DeepClone());
                }
            }
            return Result(new JObject { ["tournaments"] = list });
        }

        // cmd=postJoinTwitchTournament: joins a tournament (with its password when it has one).
        [GameCommand("postJoinTwitchTournament")]
        private JToken PostJoinTwitchTournament(NameValueCollection f)
        {
            JObject tournament = _state.Dashboards["twitch"]["tournaments"].Cast<JObject>().FirstOrDefault(t => (string)t["tournamentId"] == f["tournamentId"]);
            if (tournament == null || !(bool)TwitchState()["codeEntered"])
            {
                throw new ServerError(EVENT_LOCKED, "no tournament " + f["tournamentId"]);
            }
            JToken password = _state.Dashboards["twitch"]["passwords"][f["tournamentId"]];
            if (password != null && (string)password != f["password"])
            {
                throw new ServerError(EVENT_BAD_TWITCH_CODE, "wrong password");
            }
            tournament["playersEntered"] = (int)tournament["playersEntered"] + 1;
            JObject state = TwitchState();
            state["tournament"] = tournament.DeepClone();
            return Result(new JObject { ["twitchTournamentState"] = state.DeepClone() });
        }

        // cmd=postGetTwitchTournamentLeaderboard: the board of the player's tournament (TwitchTournamentLeaderBoardVO).
        [GameCommand("postGetTwitchTournamentLeaderboard")]
        private JToken PostGetTwitchTournamentLeaderboard(NameValueCollection f)
        {
            JObject state = TwitchState();
            if (state["tournament"] == null || state["tournament"].Type == JTokenType.Null)
            {
                throw new ServerError(EVENT_NOT_JOINED, "no tournament joined");
            }
            JObject me = BoardEntry(Math.Max(1, (int)state["rank"]), (int)state["score"]);
            return new JObject
            {
                ["result"] = new JObject
                {
                    ["tournament"] = state["tournament"].DeepClone(),
                    ["topList"] = new JArray(me.DeepClone()),
                    ["myRank"] = me,
                },
            };
        }

        // ---- the tutorial: the actor's status (guide step, weak guides, auto-chess guide) ----

        // cmd=changeActorStatus: keeps the status JSON the client sends (ActorStatus), as the actor's status.
        [GameCommand("changeActorStatus")]
        private JToken ChangeActorStatus(NameValueCollection f)
        {
            JObject status;
            try
            {
                status = JObject.Parse(f["status"] ?? string.Empty);
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                throw new ServerError(EVENT_NOT_JOINED, "status is no JSON");
            }
            _state.Actor["status"] = status.ToString(Newtonsoft.Json.Formatting.None);
            return Result(true);
        }
    }
}
