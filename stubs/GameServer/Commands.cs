// Stand-in for the game's servers: the commands each server answers, keyed by cmd, one method per command.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    // An error answer: {"error":{"errorCode":code,"errorMessage":message}}.
    internal class ServerError : Exception
    {
        public readonly int Code;

        public ServerError(int code, string message) : base(message)
        {
            Code = code;
        }
    }

    // Marks a method of Commands (in any of its files) as the game server's answer to one cmd.
    [AttributeUsage(AttributeTargets.Method)]
    internal class GameCommandAttribute : Attribute
    {
        public readonly string Cmd;

        public GameCommandAttribute(string cmd)
        {
            Cmd = cmd;
        }
    }

    internal partial class Commands
    {
        // The codes LoginAsync checks: 1000/1008 log out at the master server, 9014 logs out at the game server,
        // 9988 re-enters from the master server. Any other code is shown as an error.
        public const int NOT_LOGGED_IN = 1000;
        public const int BAD_MASTER_SESSION = 1008;
        public const int BAD_TOKEN = 9014;
        public const int RE_ENTER = 9988;
        public const int UNKNOWN_CMD = 9999;

        // The code of a bind to a platform account that another player holds (LoginAsync.BindGuest asks to switch).
        public const int ACCOUNT_BOUND = 1012;

        // The player of the last login, whom the game server's commands answer; and every player: the seeded one and
        // those made by the logins of this run.
        private PlayerState _state;
        private readonly List<PlayerState> _players;
        private readonly string _baseUrl;
        private readonly Dictionary<string, Dictionary<string, Func<NameValueCollection, JToken>>> _servers;

        public Commands(PlayerState state, string baseUrl)
        {
            _state = state;
            _players = new List<PlayerState> { state };
            _baseUrl = baseUrl;
            _servers = new Dictionary<string, Dictionary<string, Func<NameValueCollection, JToken>>>
            {
                ["master"] = new Dictionary<string, Func<NameValueCollection, JToken>>
                {
                    ["initData"] = InitData,
                    ["authUser"] = AuthUser,
                    ["authBindUser"] = AuthBindUser,
                },
                ["user"] = new Dictionary<string, Func<NameValueCollection, JToken>>
                {
                    ["login"] = UserLogin,
                },
                ["announce"] = new Dictionary<string, Func<NameValueCollection, JToken>>
                {
                    ["checkAnnounce"] = CheckAnnounce,
                },
                ["resource"] = new Dictionary<string, Func<NameValueCollection, JToken>>
                {
                    ["checkResource"] = CheckResource,
                },
                ["game"] = new Dictionary<string, Func<NameValueCollection, JToken>>
                {
                    ["initialCall"] = InitialCall,
                    ["getPostInitialData"] = GetPostInitialData,
                    ["getGroupLeadingboard"] = GetGroupLeadingboard,
                    ["shopDashboard"] = ShopDashboard,
                    ["entrustTaskDashboard"] = EntrustTaskDashboard,
                    ["membershipDashboard"] = MembershipDashboard,
                    ["getActivity"] = GetActivity,
                    ["mailBox"] = MailBox,
                    ["syncActorData"] = SyncActorData,
                },
            };
            foreach (System.Reflection.MethodInfo m in GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
            {
                foreach (GameCommandAttribute a in m.GetCustomAttributes(typeof(GameCommandAttribute), false))
                {
                    _servers["game"][a.Cmd] = (Func<NameValueCollection, JToken>)m.CreateDelegate(typeof(Func<NameValueCollection, JToken>), this);
                }
            }
        }

        // Answers one request to the server named: the body of the reply (an error is thrown as ServerError).
        public JToken Answer(string server, NameValueCollection fields)
        {
            if (server == "auth")
            {
                return SessionAuth(fields);
            }
            string cmd = fields["cmd"];
            Func<NameValueCollection, JToken> command;
            if (string.IsNullOrEmpty(cmd) || !_servers[server].TryGetValue(cmd, out command))
            {
                throw new ServerError(UNKNOWN_CMD, "unknown cmd " + cmd);
            }
            if (server == "game" && cmd != "initialCall")
            {
                CheckActor(fields);
                CheckToken(fields);
            }
            return command(fields);
        }

        // ---- master server (B/master) ----

        // cmd=initData: the master login of the user (uid: a guest's user id or a platform account, src 1 a guest) or,
        // without one, of the device's guest (uname); a user or device not seen before is a new player. Answers
        // MSGameUserInitData with a new master session.
        private JToken InitData(NameValueCollection f)
        {
            if (string.IsNullOrEmpty(f["uname"]))
            {
                throw new ServerError(NOT_LOGGED_IN, "no user name");
            }
            string uid = f["uid"];
            bool guest = string.IsNullOrEmpty(uid) || f["src"] == "1";
            _state = _players.Find(p => string.IsNullOrEmpty(uid) ? p.Device == f["uname"] : p.UserId == uid)
                ?? AddPlayer(uid, guest ? f["uname"] : null, guest);
            _state.MasterSession = PlayerState.NewSession();
            JObject user = _state.GameUser;
            user["sessionId"] = _state.MasterSession;
            user["sourceToken"] = _state.UserSession ?? string.Empty;
            user["lastLoginTime"] = Now();
            return MasterInitData();
        }

        // A new player (the start of data/newplayer.json) of the user id (a guest's own when none is given) and device.
        private PlayerState AddPlayer(string userId, string device, bool guest)
        {
            long actorId = _players.Max(p => p.ActorId) + 1;
            PlayerState player = PlayerState.LoadNew(_state.Folder, Now(), actorId, _players.Count + 1,
                string.IsNullOrEmpty(userId) ? "u-" + actorId : userId, device, guest);
            _players.Add(player);
            return player;
        }

        // cmd=authUser: checks the user-server session against the master session. Answers MSGameUserInitData.
        private JToken AuthUser(NameValueCollection f)
        {
            CheckMasterSession(f, BAD_MASTER_SESSION);
            if (f["userid"] != _state.UserId)
            {
                throw new ServerError(NOT_LOGGED_IN, "unknown user " + f["userid"]);
            }
            if (!string.IsNullOrEmpty(f["pid"]) && f["pid"] != _state.ActorId.ToString())
            {
                throw new ServerError(NOT_LOGGED_IN, "unknown player " + f["pid"]);
            }
            _state.GameUser["sourceToken"] = f["stoken"] ?? string.Empty;
            return MasterInitData();
        }

        // cmd=authBindUser: binds the guest account to the platform account its token names (nstoken; the platform's
        // check of it stands outside), unless another player holds that account. Answers MSGameUser.
        private JToken AuthBindUser(NameValueCollection f)
        {
            CheckMasterSession(f, BAD_MASTER_SESSION);
            string account = f["nstoken"];
            if (string.IsNullOrEmpty(account) || _players.Any(p => p != _state && p.UserId == account))
            {
                throw new ServerError(ACCOUNT_BOUND, "account " + account + " is bound to another player");
            }
            JObject user = _state.GameUser;
            user["guest"] = false;
            user["userId"] = account;
            user["sourceToken"] = account;
            _state.Actor["user"]["userId"] = account;
            return user.DeepClone();
        }

        private JObject MasterInitData()
        {
            JObject player = (JObject)_state.Account["player"].DeepClone();
            JObject server = (JObject)_state.Account["server"].DeepClone();
            server["url"] = _baseUrl;
            player["server"] = server;
            player["serverId"] = server["id"];
            player["name"] = _state.Actor["name"];
            player["level"] = _state.Actor["level"];
            player["image"] = _state.Actor["face"].ToString();
            player["avatar"] = _state.Actor["title"].ToString();
            player["lastLoginTime"] = _state.Actor["lastLoginTime"];
            return new JObject
            {
                ["gameId"] = _state.Account["gameId"],
                ["lastPlayerId"] = _state.ActorId,
                ["gameUser"] = _state.GameUser.DeepClone(),
                ["players"] = new JArray(player),
                ["newPlayer"] = _state.NewPlayer,
            };
        }

        private void CheckMasterSession(NameValueCollection f, int code)
        {
            if (_state.MasterSession == null || f["msid"] != _state.MasterSession)
            {
                throw new ServerError(code, "master session not valid");
            }
        }

        // ---- user server (B/user) ----

        // cmd=login: the guest's user-server login (username: the device), a device not seen before being a new player.
        // Answers SiteUser with a new user session.
        private JToken UserLogin(NameValueCollection f)
        {
            if (string.IsNullOrEmpty(f["username"]) || string.IsNullOrEmpty(f["password"]))
            {
                throw new ServerError(NOT_LOGGED_IN, "user name and password needed");
            }
            PlayerState player = _players.Find(p => p.Device == f["username"]) ?? AddPlayer(null, f["username"], true);
            player.UserSession = PlayerState.NewSession();
            JObject site = (JObject)player.Account["siteUser"].DeepClone();
            site["username"] = f["username"];
            site["sessionId"] = player.UserSession;
            site["guest"] = player.GameUser["guest"];
            site["userid"] = player.UserId;
            return site;
        }

        // ---- announce server (B/announce) ----

        // cmd=checkAnnounce: the current announcement as raw JSON (Announce); an empty channel means none.
        private JToken CheckAnnounce(NameValueCollection f)
        {
            return _state.Announce.DeepClone();
        }

        // ---- resource server (B/resource) ----

        // cmd=checkResource: the store version (null: no forced update) and the resource packages for the asked channel
        // and language (none in the seed data).
        private JToken CheckResource(NameValueCollection f)
        {
            var packages = new JArray();
            foreach (JToken package in _state.Resources["packages"])
            {
                if (Matches(package, "channel", f["channel"]) && Matches(package, "language", f["language"]))
                {
                    packages.Add(package.DeepClone());
                }
            }
            return new JObject
            {
                ["version"] = _state.Resources["version"].DeepClone(),
                ["packages"] = packages,
            };
        }

        private static bool Matches(JToken package, string key, string asked)
        {
            string value = (string)package[key];
            return string.IsNullOrEmpty(asked) || string.IsNullOrEmpty(value) || value == asked;
        }

        // ---- game server (B/session/…) ----

        // B/session/auth (no cmd): confirms the game session after the user check, the login chain's last step (a new
        // player's first login is over). Answers the game token (a JSON string).
        private JToken SessionAuth(NameValueCollection f)
        {
            CheckActor(f);
            CheckMasterSession(f, BAD_MASTER_SESSION);
            CheckToken(f);
            _state.NewPlayer = false;
            return new JValue(_state.GameToken);
        }

        // cmd=initialCall: enters the game as the actor, with the master session (msid) or a saved game token. Answers
        // Result<InitialBean>.
        private JToken InitialCall(NameValueCollection f)
        {
            _state = _players.Find(p => p.ActorId.ToString() == f["actorId"]) ?? _state;
            CheckActor(f);
            if (!string.IsNullOrEmpty(f["msid"]))
            {
                CheckMasterSession(f, RE_ENTER);
                _state.GameToken = PlayerState.NewSession();
            }
            else
            {
                CheckToken(f);
            }
            _state.Actor["lastLoginTime"] = Now();
            return Result(InitialBean());
        }

        private JObject InitialBean()
        {
            JObject bean = (JObject)_state.Initial.DeepClone();
            bean["actor"] = _state.Actor.DeepClone();
            bean["sessionId"] = _state.GameToken;
            bean["systemTime"] = Now();
            bean["nextServerRefreshTime"] = NextUtcMidnight();
            bean["urls"] = Urls();
            bean["guildDashboard"] = InitialGuildDashboard();
            return bean;
        }

        // The service URLs InitialBean.SelectUrls reads; all point at this server.
        private JObject Urls()
        {
            return new JObject
            {
                ["pvpMaster"] = _baseUrl + "/pvpmaster",
                ["message"] = _baseUrl,
                ["pvpMatch"] = _baseUrl + "/pvpmatch",
                ["pvp"] = _baseUrl + "/pvp",
                ["pvpSocket"] = _baseUrl + "/pvpsocket",
                ["pvpTestSocket"] = _baseUrl + "/pvptestsocket",
                ["messageSocket"] = _baseUrl + "/socket",
                ["pvpGLBoard"] = _baseUrl + "/pvpglboard",
                ["pvpMasterMatch"] = _baseUrl + "/pvpmastermatch",
                ["chessMaster"] = _baseUrl + "/chessmaster",
                ["chessMatch"] = _baseUrl + "/chessmatch",
                ["chessBattle"] = _baseUrl + "/chessbattle",
            };
        }

        // cmd=getPostInitialData: Result<PostInitialDataVO> (mine dashboard, mine combat histories, membership, arena dashboard).
        private JToken GetPostInitialData(NameValueCollection f)
        {
            return Result(new JObject
            {
                ["mineDashboard"] = _state.Dashboards["mineDashboard"].DeepClone(),
                ["mineCombatHistories"] = _state.Dashboards["mineCombatHistories"].DeepClone(),
                ["membership"] = EcoMembershipBoard(),
                ["arenaDashboard"] = _state.Dashboards["arenaDashboard"].DeepClone(),
            });
        }

        // cmd=getGroupLeadingboard: the ladder group's board (LeadingBoardVO, not wrapped in a result): the players of this
        // server, by their ladder score.
        private JToken GetGroupLeadingboard(NameValueCollection f)
        {
            JObject board = (JObject)_state.Dashboards["groupLeadingboard"].DeepClone();
            return RankedBoard(board, new List<JObject>(), null);
        }

        private JObject BoardEntry(long rank, double score)
        {
            return BoardEntry(_state, rank, score);
        }

        private JObject BoardEntry(PlayerState player, long rank, double score)
        {
            JObject actor = player.Actor;
            JObject server = (JObject)player.Account["server"];
            JToken guild = actor["guild"];
            bool inGuild = guild != null && guild.Type == JTokenType.Object;
            return new JObject
            {
                ["rank"] = rank,
                ["score"] = score,
                ["actor"] = new JObject
                {
                    ["id"] = player.ActorId.ToString(),
                    ["name"] = actor["name"],
                    ["level"] = actor["level"],
                    ["face"] = actor["face"],
                    ["title"] = actor["title"],
                    ["guildId"] = inGuild ? guild["id"].ToString() : string.Empty,
                    ["guildName"] = inGuild ? (string)guild["name"] : string.Empty,
                    ["guildIcon"] = inGuild ? guild["iconId"].ToString() : string.Empty,
                    ["serverId"] = server["id"].ToString(),
                    ["serverName"] = server["name"],
                    ["country"] = actor["country"],
                    ["locale"] = player.GameUser["language"],
                    ["score"] = (int)score,
                },
            };
        }

        // cmd=shopDashboard: Result<ActorShopDashboard>.
        private JToken ShopDashboard(NameValueCollection f)
        {
            return Result(_state.Initial["shopDashboard"].DeepClone());
        }

        // cmd=entrustTaskDashboard: Result<ActorEntrustTaskDashboard>, the tasks whose time is up over.
        private JToken EntrustTaskDashboard(NameValueCollection f)
        {
            foreach (JProperty slot in ((JObject)_state.Initial["entrustTaskDashboard"]["tasks"]).Properties())
            {
                AdvCompleteIfDue((JObject)slot.Value);
            }
            return Result(_state.Initial["entrustTaskDashboard"].DeepClone());
        }

        // cmd=membershipDashboard: Result<MembershipDashboard>.
        private JToken MembershipDashboard(NameValueCollection f)
        {
            return Result(_state.Dashboards["membershipDashboard"].DeepClone());
        }

        // cmd=getActivity: Result<List<ActorEvent>>.
        private JToken GetActivity(NameValueCollection f)
        {
            return Result(_state.Initial["events"].DeepClone());
        }

        // cmd=mailBox: Result<List<ActorMail>>.
        private JToken MailBox(NameValueCollection f)
        {
            return Result(_state.Dashboards["mails"].DeepClone());
        }

        // cmd=syncActorData: Result<Actor>.
        private JToken SyncActorData(NameValueCollection f)
        {
            return Result(_state.Actor.DeepClone());
        }

        private void CheckActor(NameValueCollection f)
        {
            long actorId;
            if (!long.TryParse(f["actorId"], out actorId) || actorId != _state.ActorId)
            {
                throw new ServerError(RE_ENTER, "unknown actor " + f["actorId"]);
            }
        }

        private void CheckToken(NameValueCollection f)
        {
            if (_state.GameToken == null || f["token"] != _state.GameToken)
            {
                throw new ServerError(BAD_TOKEN, "game session not valid");
            }
        }

        private static JObject Result(JToken result)
        {
            return new JObject { ["result"] = result };
        }

        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        private static long NextUtcMidnight()
        {
            DateTimeOffset tomorrow = new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1), TimeSpan.Zero);
            return tomorrow.ToUnixTimeMilliseconds();
        }
    }
}
