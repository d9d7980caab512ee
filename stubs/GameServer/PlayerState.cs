// Stand-in for the game's servers: a player's state (account, actor, dashboards, sessions), seeded from data/ and kept in memory.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal partial class PlayerState
    {
        // data/account.json: the master server's game user, player and game server; the user server's site user.
        public JObject Account;

        // data/actor.json: the actor the game server sends in initialCall.
        public JObject Actor;

        // data/initial.json: the rest of the initialCall answer (dashboards, events, auth status …).
        public JObject Initial;

        // data/dashboards.json: what getPostInitialData and the later dashboard reads answer.
        public JObject Dashboards;

        // data/announce.json: the current announcement (an empty channel means none).
        public JObject Announce;

        // data/resources.json: the store version and the resource packages on offer.
        public JObject Resources;

        // Sessions, made by the logins of this run: master session id, user-server session, game-server token.
        public string MasterSession;
        public string UserSession;
        public string GameToken;

        // The folder the player was seeded from: a new player starts from it too.
        public string Folder;

        // True from the player's creation until its first login chain has ended (MSGameUserInitData.newPlayer).
        public bool NewPlayer;

        public long ActorId
        {
            get { return (long)Actor["id"]; }
        }

        public JObject GameUser
        {
            get { return (JObject)Account["gameUser"]; }
        }

        public string UserId
        {
            get { return (string)GameUser["userId"]; }
        }

        // The device whose guest login is this player's (the user server's user name: the device id the game sends).
        public string Device
        {
            get { return (string)Account["siteUser"]["username"]; }
        }

        public static PlayerState Load(string folder, long now)
        {
            var state = new PlayerState();
            state.Folder = folder;
            state.Account = ReadObject(folder, "account.json");
            state.Actor = ReadObject(folder, "actor.json");
            state.Initial = ReadObject(folder, "initial.json");
            state.Dashboards = ReadObject(folder, "dashboards.json");
            state.Announce = ReadObject(folder, "announce.json");
            state.Resources = ReadObject(folder, "resources.json");

            // data/seed.<feature>.json: each feature's seed, merged into the actor, the initialCall answer and the
            // dashboards ({"actor": {…}, "initial": {…}, "dashboards": {…}}).
            foreach (string seed in Directory.GetFiles(folder, "seed.*.json"))
            {
                JObject parts = JObject.Parse(File.ReadAllText(seed));
                Merge(state.Actor, parts["actor"]);
                Merge(state.Initial, parts["initial"]);
                Merge(state.Dashboards, parts["dashboards"]);
            }

            // A seed time of 0 means "when this server started": the player is created with the server.
            StampIfZero(state.Actor, "createTime", now);
            StampIfZero(state.GameUser, "createTime", now);
            StampIfZero((JObject)state.Account["player"], "createTime", now);
            return state;
        }

        // A new player: the seeded one with data/newplayer.json's start in its place (each key of its "actor" replaces the
        // actor's, its "initial" and "dashboards" are merged as a seed's), under the ids given, bound to the user id and
        // device.
        public static PlayerState LoadNew(string folder, long now, long actorId, int userNumber, string userId, string device, bool guest)
        {
            PlayerState state = Load(folder, now);
            JObject start = ReadObject(folder, "newplayer.json");
            foreach (JProperty key in ((JObject)start["actor"]).Properties())
            {
                state.Actor[key.Name] = key.Value.DeepClone();
            }
            Merge(state.Initial, start["initial"]);
            Merge(state.Dashboards, start["dashboards"]);
            foreach (JProperty hero in ((JObject)state.Actor["mercenaries"]).Properties())
            {
                hero.Value["actorId"] = actorId;
            }
            state.Actor["id"] = actorId;
            state.Actor["user"] = new JObject { ["id"] = userNumber, ["userId"] = userId };
            state.Initial["pvpDashboard"]["actorId"] = actorId;
            state.Account["player"]["id"] = actorId;
            state.Account["siteUser"]["id"] = userNumber;
            state.Account["siteUser"]["username"] = device ?? string.Empty;
            state.GameUser["id"] = userNumber;
            state.GameUser["userId"] = userId;
            state.GameUser["guest"] = guest;
            state.GameUser["name"] = state.Actor["name"];
            state.NewPlayer = true;
            return state;
        }

        public static string NewSession()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static JObject ReadObject(string folder, string name)
        {
            return JObject.Parse(File.ReadAllText(Path.Combine(folder, name)));
        }

        private static void Merge(JObject into, JToken part)
        {
            if (part is JObject obj)
            {
                into.Merge(obj, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Union });
            }
        }

        private static void StampIfZero(JObject obj, string key, long now)
        {
            JToken value = obj[key];
            if (value == null || value.Type == JTokenType.Null || (long)value == 0)
            {
                obj[key] = now;
            }
        }
    }
}
