/*
 * Keeps the guild friendly-battle dashboard in step with the server and drives the local side of a
 * friendly match. A refreshed dashboard is stored on the guild dashboard and announced with
 * GUILD_FRIENDLY_BATTLE_DASHBOARD_CHANGED. That notification comes back through HandleNotification
 * into the dashboard setter, which initialises it, dispatches a change and restarts the keep-alive
 * timer when the actor has an open match of their own. Socket messages add or remove matches,
 * start a combat, or trigger one dashboard refresh per finished game id. Responses to start, join,
 * cancel and keep-alive either deduce a combat game or refresh the dashboard. The red dot compares
 * the current matches against an actor-id-to-time map saved in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FriendlyBattleViewModel : PvpViewModel {
    /// <summary>
    /// When this notification arrives, the guild dashboard is refreshed, which also refreshes the
    /// friendly battle dashboard.
    /// </summary>
    public const string FRIENDLY_BATTLE_COMBAT_REPORT_CLOSED = "FRIENDLY_BATTLE_COMBAT_REPORT_CLOSED";

    /// <summary>
    /// This is written only through the dashboard setter, so Init and the change dispatch always
    /// run on a new value.
    /// </summary>
    private GuildFriendlyBattleDashboard _dashboard;
    /// <summary>
    /// This is the handle from Utils.SetInterval. It is reset to 0 when the timer stops itself
    /// because no own match remains.
    /// </summary>
    private long _keepAliveId;
    /// <summary>
    /// Set by InitFriendlyBattleCombat and DeduceCombat. FinishCurrentCombatMatch reads it, so one
    /// of those must run first.
    /// </summary>
    private PvpGameBean _currentPvpGame;

    public FriendlyBattleViewModel() {
        // The listeners are registered once, when this view model is constructed.
        Game.AddEventListener("EVENT_ENTER_FOREGROUND", OnEnterForeground);
        Game.AddEventListener("EVENT_FRIENDLY_BATTLE_SOCKET_CONNECTED", OnSocketConnected);
        Game.AddEventListener<MessageResponse>("EVENT_MESSAGE_FRIENDLY_BATTLE_ACTION", OnFriendlyBattleActionEvent);
    }

    /// <summary>
    /// 刷新公会仪表盘，包括友谊赛。
    /// </summary>
    public void RefreshGuildDashboard() {
        // The guild dashboard is refreshed first. The friendly battle dashboard is then requested
        // only if the actor is still in a guild.
        APIGame.viewModelManager.guildViewModel.RefreshDashboard(delegate {
            if (GameData.actor.InGuild()) {
                RefreshFriendlyBattleDashboard();
            }
        });
    }

    /// <summary>
    /// 刷新友谊赛仪表盘
    /// </summary>
    public void RefreshFriendlyBattleDashboard() {
        GameService.GuildFriendlyBattleDashboard((response) => {
            if (GameUtil.CheckResponse(response, false)) {
                // Each successful refresh clears the set of finished games being processed, so a
                // later FINISH_FRIENDLY_COMBAT for the same id can trigger a refresh again.
                _processingFinishedGameIds.Clear();
                Result<GuildFriendlyBattleDashboard> result = response.message as Result<GuildFriendlyBattleDashboard>;
                ActorGuildDashboard dashboard = APIGame.viewModelManager.guildViewModel.guildDashboard;
                // The result is dropped if the guild dashboard has not been loaded yet.
                if (dashboard != null && result != null) {
                    dashboard.friendlyBattleDashboard = result.result;
                    dashboard.friendlyBattleDashboard.Notify("GUILD_FRIENDLY_BATTLE_DASHBOARD_CHANGED", dashboard.friendlyBattleDashboard);
                }
            }
        });
    }

    public override string[] InterestedNotifications() {
        return new[] {
            "GUILD_DASHBOARD_CHANGED", // 监听公会仪表盘变更通知事件
            "GUILD_FRIENDLY_BATTLE_DASHBOARD_CHANGED", // 监听友谊赛仪表盘变更事件
            "friendly_battle_combat_continue",
            "DEDUCE_FRIENDLY_BATTLE_RECEIVED", // 收到结算返回结果时，监听此事件
            FriendlyBattleViewModel.FRIENDLY_BATTLE_COMBAT_REPORT_CLOSED
        };
    }

    public override void HandleNotification(Notice notice) {
        base.HandleNotification(notice);
        switch (notice.Name) {
            case "GUILD_FRIENDLY_BATTLE_DASHBOARD_CHANGED":
                // Assigning through the setter runs Init, DispatchChange and the keep-alive
                // restart for the new dashboard.
                dashboard = notice.Body as GuildFriendlyBattleDashboard;
                break;
            case "friendly_battle_combat_continue":
                // This resumes deducing a combat game that the guild dashboard still holds.
                // Nothing happens when there is none.
                var guildDashboard = APIGame.viewModelManager.guildViewModel.guildDashboard;
                if (guildDashboard != null && guildDashboard.combatGame != null) {
                    var combatGame = guildDashboard.combatGame;
                    Log.Debug("FRIENDLY_BATTLE_COMBAT_CONTINUE:", combatGame.game.subtype, combatGame.game.subtype);
                    DeduceCombat(combatGame);
                }
                break;
            case FriendlyBattleViewModel.FRIENDLY_BATTLE_COMBAT_REPORT_CLOSED:
                RefreshGuildDashboard();
                break;
            case "DEDUCE_FRIENDLY_BATTLE_RECEIVED":
                // The deduce result is handled as a friendly duel combat type.
                HandleDeduceResult(CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL, notice.Body as CombatPvPDeduceVO);
                break;
        }
    }

    private void OnEnterForeground() {
        // 重新进入前台时，发送服务器消息，轮询友谊赛仪表盘
        if (GameData.actor != null) {
            RefreshGuildDashboard();
        }
    }

    private void OnSocketConnected() {
        var chatView = APIGame.viewManager.GetView<ChatView>();
        // The dashboard is refreshed on reconnect only while the chat view and its friendly battle
        // container are both visible.
        if (chatView != null && chatView.gameObject.activeSelf && chatView.friendlyBattleContainer.gameObject.activeSelf) {
            RefreshFriendlyBattleDashboard();
        }
    }

    /// <summary>
    /// Returns false when there is no dashboard or no match. With nothing saved yet, it shows the
    /// dot only if another actor has a match. Otherwise it returns true as soon as any match has an
    /// actor id missing from the saved map or a different time. For example, with saved {"7":100}
    /// and matches (7,100) and (8,50), actor 8 is missing, so the result is true.
    /// </summary>
    public bool CheckReddotVisible() {
        if (dashboard == null || dashboard.matches.IsEmpty()) {
            return false;
        }
        var ret = false;
        // 从 Prefs 中读取已经关注的对战ID
        var readString = PlayerPrefs.GetString("prefs_key_already_read_friendly_matches");
        if (string.IsNullOrEmpty(readString)) {
            ret = haveJoinableMatch;
        } else {
            var alreadyRead = JSON.Decode<Dictionary<string, long>>(readString);
            foreach (var match in dashboard.matches) {
                long a;
                // 如果 Prefs 中的这个vip已经被读过了，那么跳过这条
                var ar = alreadyRead.TryGetValue(match.actor.id, out a) && a == match.time;
                if (!ar) {
                    ret = true;
                    break;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Replaces the saved map with the current matches' actor ids and times. When the list is empty
    /// nothing is written, so the previous record stays. ToDictionary throws if two matches share
    /// an actor id.
    /// </summary>
    public void UpdateAlreadyReadMatches() {
        if (dashboard == null) {
            return;
        }
        if (!dashboard.matches.IsEmpty()) {
            Dictionary<string, long> newRead = null;
            newRead = dashboard.matches.ToDictionary(val => val.actor.id, val => val.time);
            PlayerPrefs.SetString("prefs_key_already_read_friendly_matches", JSON.Encode(newRead));
            PlayerPrefs.Save();
        }
    }

    private void OnFriendlyBattleActionEvent(MessageResponse msg) {
        // The message payload is JSON decoded into a MessageDetail, and its type decides the
        // branch taken.
        var detail = JSON.Decode<MessageDetail>(msg.data);
        Log.Debug("OnFriendlyBattleActionEvent", detail.type);
        if (detail.type == (int)GuildActorEventMsgType.JOIN_FRIENDLY_MATCH) {
            // 有人参战
            var battleMatch = detail.GetFriendlyBattleMatch();
            if (battleMatch != null) {
                AddMatch(battleMatch);
            }
        } else if (detail.type == (int)GuildActorEventMsgType.FINISH_FRIENDLY_MATCH) {
            // 战斗 进度更新。此时无需刷新整个友谊赛面板，只初始化战报
            var matchResult = detail.GetFriendlyBattleMatchResult();
            if (matchResult != null) {
                InitFriendlyBattleCombat(matchResult);
            }
        } else if (detail.type == (int)GuildActorEventMsgType.CANCEL_FRIENDLY_MATCH) {
            // 有人取消
            RemoveMatchByActorId(detail.GetFriendlyBattleCancellData());
        } else if (detail.type == (int)GuildActorEventMsgType.FINISH_FRIENDLY_COMBAT) {
            // 友谊赛完成，显示“等待结算”。另一方有两种情况:
            // 1. 另一方完成deduce，获得结算后的战报，因为收到自己发送的deduce，所以也会弹出战报。
            // 2. 另一方出现约战成功的弹窗(此时服务器还没有发出加入者向创建者发送的deduce result)，
            //    进行deduce
            var gameId = detail.GetFriendlyBattleFinishedData();
            // The set makes repeated messages for the same game id do nothing until the next
            // successful dashboard refresh clears it.
            if (_processingFinishedGameIds.Contains(gameId)) {
                // 只需要响应一次
                return;
            }
            if (dashboard != null && dashboard.finishedCombats.FindIndex(val => val.gameId == gameId) >= 0) {
                // 如果本地已经存在于结算列表中也无需刷新
                return;
            }
            // The id is recorded before the refresh request so that duplicates arriving while it
            // is pending are ignored.
            _processingFinishedGameIds.Add(gameId);
            RefreshFriendlyBattleDashboard();
        }
    }

    protected override void SendFinishMatch(CombatPvPDeduceVO combatPvPDeduceVo) {
        base.SendFinishMatch(combatPvPDeduceVo);
        Log.Debug("FriendlyBattleViewModel.SendFinishMatch");
        // After the base finish, the server is told the friendly combat is done. No callback is
        // passed.
        FinishCombat(combatPvPDeduceVo.subtype, combatPvPDeduceVo.activityId, combatPvPDeduceVo.gameId, null);
    }

    /// <summary>
    /// 完成当前的战斗 (指发送Finish的消息，不是战斗结算)
    /// </summary>
    /// <param name="callback"></param>
    public void FinishCurrentCombatMatch(Action<ServiceResponse> callback) {
        // Uses the game recorded by the last InitFriendlyBattleCombat or DeduceCombat.
        FinishCombat(_currentPvpGame.subtype, _currentPvpGame.activityId, _currentPvpGame.id, callback);
    }

    public void FinishCombat(int subtype, string activityId, string gameId, Action<ServiceResponse> callback) {
        // The dashboard is refreshed whatever the response is, and then the callback, if any,
        // receives that response.
        GameService.FinishGuildFriendlyCombat(subtype, activityId, gameId, (response) => {
            RefreshGuildDashboard();
            if (callback != null) {
                callback(response);
            }
        });
    }

    public GuildFriendlyBattleDashboard dashboard {
        get { return _dashboard; }
        set {
            _dashboard = value;
            _dashboard.Init();
            DispatchChange();
            // 如果正在匹配，在重置Timer并发送自己的对战ID
            var existMatch = GetMyStartedMatch();
            if (existMatch != null) {
                KeepAlive(existMatch);
            }
        }
    }

    public bool haveJoinableMatch {
        get {
            // True when at least one match belongs to an actor other than the local one. String
            // actor ids are converted with CheckLong before comparing.
            return dashboard != null && dashboard.matches.Count() > 0 && dashboard.matches.FirstOrDefault(val => val.actor.id.CheckLong() != GameData.actorId) != null;
        }
    }

    public GuildFriendlyBattleMatch GetMyStartedMatch() {
        if (dashboard == null || dashboard.matches.IsEmpty()) {
            return null;
        }
        // Returns the first match opened by the local actor, or null.
        return dashboard.matches.FirstOrDefault(m => m.actor.id.CheckLong() == GameData.actorId);
    }

    /// <summary>
    /// 是否正在匹配（已经开始约战）
    /// </summary>
    public bool isMatching {
        get { return GetMyStartedMatch() != null; }
    }

    /// <summary>
    /// 获取可以发起约战的Event
    /// </summary>
    /// <param name="subtype"></param>
    /// <param name="activityId"></param>
    /// <returns></returns>
    public PvpActivityBean GetFriendlyBattleActivity(int subtype, string activityId) {
        // Expects the dashboard to be set. It returns null when no available duel matches both
        // subtype and activityId.
        return dashboard.availableDuels.FirstOrDefault(activity => activity.subtype == subtype && activity.activityId == activityId);
    }

    public PvpEventVO GetPvpEvent(string activityId) {
        return dashboard == null ? null : dashboard.GetPvpEvent(activityId);
    }

    /// <summary>
    /// 当有人进行约战的时候，添加行动
    /// </summary>
    /// <param name="match"></param>
    public void AddMatch(GuildFriendlyBattleMatch match) {
        // Matches are ignored until a dashboard exists. A null match list is created on first add.
        if (dashboard == null) {
            return;
        }
        if (dashboard.matches == null) {
            dashboard.matches = new List<GuildFriendlyBattleMatch>() { match };
        } else {
            dashboard.matches.Add(match);
        }
        // Opening a match as the local actor starts the keep-alive loop for it.
        if (match.actor.id.CheckLong() == GameData.actorId) {
            // 发出者的actorId和自己的actorId相同，那么需要发送自己的对战ID
            KeepAlive(match);
        }
        Game.DispatchEvent("EVENT_FRIENDLY_BATTLE_MATCHES_CHANGED");
        DispatchChange();
    }

    public void RemoveMatchByActorId(long actorId) {
        if (dashboard == null || dashboard.matches == null) {
            return;
        }
        // Only the first match by that actor is removed. The event and change are dispatched even
        // when nothing was found.
        var index = dashboard.matches.FindIndex(match => match.actor.id.CheckLong() == actorId);
        if (index >= 0) {
            dashboard.matches.RemoveAt(index);
        }
        Game.DispatchEvent("EVENT_FRIENDLY_BATTLE_MATCHES_CHANGED");
        DispatchChange();
    }

    /// <summary>
    /// Code 40004 with a combat game deduces it. Any other non-zero code, or 40004 without a game,
    /// refreshes the guild dashboard. Code 0 does nothing.
    /// </summary>
    private void HandleCombatResponse(int pvpErrorCode, PvpCombatGame combatGame) {
        if (pvpErrorCode == 40004 && combatGame != null) {
            // 需要结算
            DeduceCombat(combatGame);
        } else if (pvpErrorCode != 0) {
            // 其他错误。刷新仪表盘
            RefreshGuildDashboard();
        }
    }

    /// <summary>
    /// 开始约战
    /// </summary>
    /// <param name="activity"></param>
    /// <param name="formation"></param>
    /// <param name="callback"></param>
    public void StartMatch(PvpActivityBean activity, FormationVO formation, Action callback) {
        CombatForm attackForm = CombatForm.TransformFromFormationVO(formation.attackForm);
        // The attack formation is converted to a CombatForm before it is sent with the activity's
        // subtype, id and site.
        GameService.StartGuildFriendlyMatch(activity.subtype, activity.activityId, activity.siteId, attackForm, (response) => {
            if (GameUtil.CheckResponse(response, true)) {
                Log.Debug("StartGuildFriendlyMatch finished.");
                Result<GuildFriendlyBattleMatchResult> result = response.message as Result<GuildFriendlyBattleMatchResult>;
                var matchResult = result.result;
                // When the server already paired a combat game, it is deduced and the method
                // returns without calling the callback.
                if (matchResult != null && matchResult.combatGame != null) {
                    // 1. 如果没跳回，有战报。deduce, 打开战报, 开始Timer计时
                    DeduceCombat(matchResult.combatGame);
                    return;
                } else {
                    // 如果点的太快，对方的友谊赛已经结束了
                    if (matchResult != null && (matchResult.pvpMatch.code == 40013 || matchResult.pvpMatch.code == 40014)) {
                        RefreshGuildDashboard();
                        return;
                    }
                }
            } else if (response.CheckErrorCode(6049)) {
                // 6049 ：不在公会中
                RefreshGuildDashboard();
                // Error 6049 refreshes the dashboard and then closes every open view.
                APIGame.viewManager.PopAllView();
            } else {
                // 报错情况刷新仪表盘
                RefreshGuildDashboard();
            }
            // Reached on success without a combat game or either early-return code, and on every
            // error path.
            if (callback != null) {
                callback();
            }
        });
    }

    /// <summary>
    /// 10秒一次KeepAlive
    /// </summary>
    /// <param name="battleMath"></param>
    public void KeepAlive(GuildFriendlyBattleMatch battleMath) {
        // Clearing the old handle first keeps only one interval running. Every 10 seconds it stops
        // itself once the actor has no open match. Otherwise it sends a keep-alive for the
        // captured match and passes the returned code and game to HandleCombatResponse.
        Utils.ClearInterval(_keepAliveId);
        _keepAliveId = Utils.SetInterval(() => {
            // 用户请求 10s后再次请求 Battle Matches数据
            if (!isMatching) {
                Utils.ClearInterval(_keepAliveId);
                _keepAliveId = 0;
                return;
            }
            GameService.GuildFriendlyBattleKeepAlive(battleMath.subtype, battleMath.activityId, (serviceRsponse) => {
                if (GameUtil.CheckResponse(serviceRsponse, true)) {
                    Result<GuildFriendlyBattleMatchKeepAlive> response = serviceRsponse.message as Result<GuildFriendlyBattleMatchKeepAlive>;
                    var keepAlive = response.result;
                    var pvpErrorCode = keepAlive.code;
                    HandleCombatResponse(pvpErrorCode, keepAlive.combatGame);
                }
            });
        }, 10f);
    }

    /// <summary>
    /// On success, the cancel result's code and game are handled the same way as a keep-alive
    /// response. Unlike StartMatch, the callback runs on every path.
    /// </summary>
    public void CancelMatch(Action callback) {
        GameService.CancelGuildFriendlyMatch((response) => {
            if (GameUtil.CheckResponse(response, true)) {
                Log.Debug("CancelGuildFriendlyMatch finished.");
                Result<CancelPVPMatch> result = response.message as Result<CancelPVPMatch>;
                var cancel = result.result;
                HandleCombatResponse(cancel.code, cancel.combatGame);
            } else if (response.CheckErrorCode(6049)) {
                // 6049 ：不在公会中
                RefreshGuildDashboard();
                APIGame.viewManager.PopAllView();
            }
            if (callback != null) {
                callback();
            }
        });
    }

    public void WatchReport(RivalVO attacker, RivalVO defender, string gameId) {
        // The string game id is converted to a long for the replay of a friendly duel.
        long gameIdLong = gameId.CheckLong();
		GameUtil.StartReplayCombat(attacker, defender, gameIdLong, CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL);
    }

    public void JoinBattle(long startId, PvpActivityBean activity, FormationVO formation, Action callback) {
        GameService.AcceptGuildFriendlyMatch(startId, activity.subtype, activity.activityId, activity.siteId, CombatForm.TransformFromFormationVO(formation.attackForm), (response) => {
            if (GameUtil.CheckResponse(response, true)) {
                Log.Debug("AcceptGuildFriendlyMatch finished.");
                Result<GuildFriendlyBattleMatchResult> result = response.message as Result<GuildFriendlyBattleMatchResult>;
                GuildFriendlyBattleMatchResult matchResult = result.result;
                // Code 0 starts the combat locally. Code 40004 with a game deduces it. Any other
                // code shows the server's error message in a toast and refreshes the dashboard.
                if (matchResult.pvpMatch.code == 0) {
                    // 1. 如果没跳回，有战报。deduce, 打开战报, 开始Timer计时
                    InitFriendlyBattleCombat(matchResult);
                } else if (matchResult.pvpMatch.code == 40004 && matchResult.combatGame != null) {
                    // 需要结算
                    DeduceCombat(matchResult.combatGame);
                } else {
                    string toastMessage = matchResult.pvpMatch.GetErrorMessage();
                    Toast.Show(toastMessage, 2);
                    RefreshGuildDashboard();
                }
            } else if (response.CheckErrorCode(6049)) {
                // 6049 ：不在公会中
                RefreshGuildDashboard();
                APIGame.viewManager.PopAllView();
            } else {
                // 报错情况刷新仪表盘
                RefreshGuildDashboard();
            }
            // The callback runs after every outcome of joining.
            if (callback != null) {
                callback();
            }
        });
    }

    public void InitFriendlyBattleCombat(GuildFriendlyBattleMatchResult matchResult) {
        // Records the game before InitCombat so FinishCurrentCombatMatch can use it.
        _currentPvpGame = matchResult.pvpMatch.game;
        InitCombat(matchResult.pvpMatch, matchResult.combatGame);
    }

    protected override void DeduceCombat(PvpCombatGame combatGame) {
        // Records the game before the base deduce, for the same reason as
        // InitFriendlyBattleCombat.
        _currentPvpGame = combatGame.game;
        base.DeduceCombat(combatGame);
    }

    /// <summary>
    /// Holds game ids of finished combats whose dashboard refresh has already been requested.
    /// </summary>
    private readonly HashSet<string> _processingFinishedGameIds = new HashSet<string>();
}
