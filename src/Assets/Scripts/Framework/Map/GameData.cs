/*
 * Holds the current session's game state in static members for the rest of the client. Assigning
 * initialBean is the entry point: it records the server clock offset and actor id, copies the
 * session token and actor id into LoginAsync, and initializes the actor. The actor property then
 * reads that actor back from initialBean. The other dashboards are plain stored values, except the
 * entrust dashboard, whose setter also notifies listeners.
 */
using System.Collections.Generic;

public static class GameData
{
    /// <summary>
    /// Reads the server of the last player in the login data, so it depends on LoginAsync data
    /// being present.
    /// </summary>
    public static MSServer currentServer
    {
        get { return msInitData.GetLastPlayer().server; }
    }

    private static InitialBean _initialBean;

    private static ActorEntrustTaskDashboard _actorEntrustTaskDashboard;

    private static ActorGuildExpeditionDashboard _actorGuildExpeditionDashboard;

    private static MembershipDashboard _membershipDashboard;

    private static MembershipParams _membershipParams;

    private static AutoChessStatusVO[] _autoChessGuideData;

    public static MSGameUserInitData msInitData
    {
        get
        {
            return LoginAsync.msGameUserInitData;
        }
    }

    public static long actorId
    {
        get;
        set;
    }

    public static InitialBean initialBean
    {
        get
        {
            return _initialBean;
        }

        set
        {
            _initialBean = value;
            if (_initialBean != null)
            {
                // Offset of server time from local time in milliseconds: a server time of
                // 1,000,500 against a local time of 1,000,000 stores 500.
                dtTime = _initialBean.systemTime - TimeUtil.Milliseconds;
                actorId = _initialBean.actor.id;
                LoginAsync.game_token = _initialBean.sessionId;

                LoginAsync.game_actorId = _initialBean.actor.id.ToString();
                // Runs only after the bean is stored, since actor reads it back through
                // initialBean.
                actor.Init();

            }
        }
    }

    public static string GetIapMembershioMisc(int id)
    {
        return initialBean.iapMemberships[id].misc;
    }

    public static long dtTime { get; set; }
    public static Dictionary<string, bool> functionActiveStatus { get; set; }

    public static Actor actor
    {
        get
        {
            // Null until initialBean has been assigned.
            if (initialBean != null)
            {
                return initialBean.actor;
            }
            return null;
        }
    }

    public static long nextServerRefreshTime
    {
        get
        {
            // When the stored refresh time is not after server time, it is pushed forward by one
            // day (86,400,000 ms) and written back into initialBean. A time 5 ms in the past
            // becomes 86,399,995 ms ahead, and each read adds at most one day.
            if (initialBean.nextServerRefreshTime - TimeUtil.ServerMilliseconds <= 0)
            {
                initialBean.nextServerRefreshTime += 86400000L;
            }
            return initialBean.nextServerRefreshTime;
        }
    }

    public static ActorEntrustTaskDashboard actorEntrustTaskDashboard
    {
        get
        {
            return _actorEntrustTaskDashboard;
        }

        set
        {
            // The helper receives the new dashboard before it is stored, so during that call the
            // getter still returns the previous one; the notifications follow once the new value
            // is stored.
            GameUtil.UpdataEntrustTaskDashboard(value);
            _actorEntrustTaskDashboard = value;
            actor.Notify("ENTRUST_CHANGE");
            GameUtil.EntrustDashboardChange();
        }
    }

    public static ActorGuildExpeditionDashboard actorGuildExpeditionDashboard
    {
        get
        {
            return _actorGuildExpeditionDashboard;
        }

        set
        {
            _actorGuildExpeditionDashboard = value;
        }
    }

    public static MembershipDashboard membershipDashboard
    {
        get
        {
            return _membershipDashboard;
        }

        set
        {
            _membershipDashboard = value;
        }
    }

    public static MembershipParams membershipParams
    {
        get
        {
            return _membershipParams;
        }

        set
        {
            _membershipParams = value;
        }
    }

    public static string GetSubscriptPeriodDay()
    {
        string retVal = initialBean.GetUrl("SUBSCRIPTION_PERIOD_KEY");
        // Falls back to "7" when the key is missing or empty.
        if (string.IsNullOrEmpty(retVal)) return "7";

        return retVal;
    }

    public static AutoChessStatusVO[] autoChessGuideData
    {
        get
        {
            // Loaded and decoded once, then cached; the actor fields are filled from the actor at
            // first read and are not refreshed afterwards.
            if (_autoChessGuideData == null)
            {
                string json = Hotfix.ReadTextFromDataPath("auto_chess_guide.json", null);
                _autoChessGuideData = JSON.Decode<AutoChessStatusVO[]>(json);
                foreach (var status in _autoChessGuideData)
                {
                    FillActorInfoByActor(status.actorInfo, actor);
                    if (status.battle == null) continue;

                    foreach (var player in status.battle.players)
                    {
                        // Only the first player whose id matches the status actor is updated.
                        if (player.actorInfo.id == status.actorInfo.id)
                        {
                            FillActorInfoByActor(player.actorInfo, actor);
                            break;
                        }
                    }
                }
            }
            return _autoChessGuideData;
        }
    }

    private static void FillActorInfoByActor(RaceActorVOString actorInfo, Actor actor)
    {
        actorInfo.name = actor.name;
        actorInfo.face = actor.face.id;
        actorInfo.title = actor.title.id;
        actorInfo.level = actor.level;
        actorInfo.country = actor.country;
        // Guild fields are written only for an actor in a guild; otherwise they keep the values
        // decoded from the file.
        if (actor.InGuild())
        {
            actorInfo.guildId = actor.guild.id.ToString();
            actorInfo.guildName = actor.guild.name;
            actorInfo.guildIcon = actor.guild.iconId.ToString();
        }
    }

    public static string UserIP = string.Empty;
}
