/*
 * Drives the auto chess mode's client side: it fetches and stores the server's auto chess state,
 * opens the matching and fight views as that state moves through its stages, and sends each player
 * action to the server. Every server reply goes through the autoChessStatusVo setter. The setter
 * compares the new battle status with the cached one and raises notices, which HandleNotification
 * turns into C# events for the views. While matching or fighting, the class long-polls the server
 * in a self-repeating callback chain. It stops the chain with a flag, and a chain counter makes
 * replies from an older chain drop out. Card actions are wrapped in delegates and handed to
 * QueueAction. While GUIDE_TAG is set they skip the server and only run their local effects. The
 * static CalculateCombinableInfo is separate from the network flow: from the hand and the current
 * selection it works out which cards can be combined.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 自动象棋vm
/// </summary>
public class AutoChessViewModel : ViewModel {

    #region 通知

    /// <summary>
    /// 数据状态改变
    /// </summary>
    public const string AUTOCHESS_DATA_CHANGED = "AUTOCHESS_DATA_CHANGED";
    /// <summary>
    /// 战斗状态改变
    /// </summary>
    public const string AUTOCHESS_BATTLE_STATUS_CHANGED = "AUTOCHESS_BATTLE_STATUS_CHANGED";
    /// <summary>
    /// 重连
    /// </summary>
    public const string AUTOCHESS_CONTINUE = "AUTOCHESS_CONTINUE";
    /// <summary>
    /// 展示战斗动画
    /// </summary>
    public const string AUTOCHESS_SHOW_COMBAT_ACTIONS = "AUTOCHESS_SHOW_COMBAT_ACTIONS";

    /// <summary>
    /// Lists the four notice names whose notices are delivered to HandleNotification.
    /// </summary>
    public override string[] InterestedNotifications() {
        return new string[] { AUTOCHESS_DATA_CHANGED, AUTOCHESS_BATTLE_STATUS_CHANGED, AUTOCHESS_CONTINUE, AUTOCHESS_SHOW_COMBAT_ACTIONS };
    }

    /// <summary>
    /// Three notices only forward to their matching event, and only when it has subscribers.
    /// AUTOCHESS_CONTINUE instead carries a state object and starts a reconnect.
    /// </summary>
    public override void HandleNotification(Notice notice) {
        switch (notice.Name) {
            case AUTOCHESS_DATA_CHANGED:
                if (AutoChessDataChange != null) {
                    AutoChessDataChange();
                }
                break;
            case AUTOCHESS_BATTLE_STATUS_CHANGED:
                if (AutoChessBattleStatusChange != null) {
                    AutoChessBattleStatusChange();
                }
                break;
            case AUTOCHESS_CONTINUE:
                // The notice body must be an AutoChestState. Assigning autoChessStatusVo runs the
                // setter's change handling before ContinueAutoChess asks the server for the state
                // again.
                _autoChestState = notice.Body as AutoChestState;
                autoChessStatusVo = _autoChestState.autoChessStatusVO;
                ContinueAutoChess(true);
                break;
            case AUTOCHESS_SHOW_COMBAT_ACTIONS:
                if (AutoChessCombatActions != null) {
                    AutoChessCombatActions();
                }
                break;
        }
    }
    #endregion

    #region 事件

    /// <summary>
    /// 数据状态改变
    /// </summary>
    public event Action AutoChessDataChange;

    /// <summary>
    /// 战斗状态改变
    /// </summary>
    public event Action AutoChessBattleStatusChange;

    /// <summary>
    /// 显示战斗动作
    /// </summary>
    public event Action AutoChessCombatActions;

    #endregion

    /// <summary>
    /// These ids are compared against card prototypeId values in the prototype index built by
    /// createProtypeIndex, not against mahjongCard.id.
    /// </summary>
    public const int BLACK_JOKER_ID = 102;
    public const int RED_JOKER_ID = 103;

    /// <summary>
    /// Values of mahjongCard.type. CalculateCombinableInfo treats type 1 cards as plain combinable
    /// cards and type 2 cards as jokers.
    /// </summary>
    public const int CARD_TYPE_NORMAL = 1;
    public const int CARD_TYPE_JOKER = 2;

    /// <summary>
    /// 新手教学状态
    /// </summary>
    public static bool GUIDE_TAG = false;

    #region 民用字段

    /// <summary>
    /// 合成选中的卡牌
    /// </summary>
    private List<BattleCardVO> _selectCards;

    /// <summary>
    /// Holds the server's state wrapper; its session value is sent with every match, battle and
    /// card request, so it must be set by OpenAutoChess or a state check before any of them run.
    /// </summary>
    private AutoChestState _autoChestState;

    private AutoChessStatusVO _autoChessStatusVo;


    /// <summary>
    /// Battle status cached from the last assigned status VO, used by DisposeVoChange to detect a
    /// change of battle status.
    /// </summary>
    private BattleStatus _curBattleStatus;

    /// <summary>
    /// Flag passed to QueueAction.CleanOrNext whenever a queued card request fails.
    /// </summary>
    private bool _cleanActionQueue = true;

    #endregion

    /// <summary>
    /// 合成选中的卡牌
    /// </summary>
    public List<BattleCardVO> CombineSelectCards {
        // Creates the list on first read, so callers never get null unless null was assigned
        // through the setter.
        get {
            if (_selectCards == null) {
                _selectCards = new List<BattleCardVO>();
            }
            return _selectCards;
        }
        set { _selectCards = value; }
    }

    /// <summary>
    /// 自动象棋状态
    /// </summary>
    public AutoChessStatusVO autoChessStatusVo {
        get { return _autoChessStatusVo; }
        // The first assignment only stores the value. Every later one also runs DisposeVoChange,
        // so no change notices fire for the initial state. The value must not be null, because its
        // battle field is read right after.
        set {
            if (_autoChessStatusVo == null) {
                _autoChessStatusVo = value;
            } else {
                _autoChessStatusVo = value;
                DisposeVoChange();
            }
            // The cache is refreshed after DisposeVoChange has compared against it. For example,
            // with READY cached and a new VO in FIGHTING, the notice fires and then FIGHTING is
            // cached. Nothing is cached when the VO has no battle.
            if (_autoChessStatusVo.battle != null) {
                _curBattleStatus = _autoChessStatusVo.battle.status;
            }
        }
    }

    /// <summary>
    /// 处理服务器状态变更
    /// </summary>
    private void DisposeVoChange() {
        // Acts only in the BATTLE stage, and there battle must be non-null. It passes
        // AUTOCHESS_BATTLE_STATUS_CHANGED to Notify when the battle status differs from the cached
        // one, and AUTOCHESS_SHOW_COMBAT_ACTIONS when the change set carries combat actions. Both
        // can fire for the same update.
        AutoChessStatus status = autoChessStatusVo.status;
        if (status == AutoChessStatus.BATTLE) {
            if (autoChessStatusVo.battle.status != _curBattleStatus) {
                autoChessStatusVo.Notify(AUTOCHESS_BATTLE_STATUS_CHANGED);
            }
            if (autoChessStatusVo.changes != null && autoChessStatusVo.changes.lastCombatActions != null) {
                autoChessStatusVo.Notify(AUTOCHESS_SHOW_COMBAT_ACTIONS);
            }
        } else {
            return;
        }
    }

    /// <summary>
    /// 显示自动象棋界面
    /// </summary>
    public void OpenAutoChess(Action callback = null) {
        // Shows the loading HUD, then fetches the full state. On success it stores the state, runs
        // the optional callback, refreshes the guide flag and opens the main view. On failure it
        // only removes the HUD.
        HUDView.Show();
        GameService.AutoChessCheckState(GameData.actorId, (response) => {
            HUDView.Remove();
            //操作成功
            if (GameUtil.CheckResponse(response, true, true)) {
                //拿到数据
                Result<AutoChestState> vo = response.message as Result<AutoChestState>;
                _autoChestState = vo.result;
                autoChessStatusVo = _autoChestState.autoChessStatusVO;
                if (callback != null) {
                    callback();
                }
                // GUIDE_TAG is static and is re-evaluated each time the main view is opened. While
                // it is true, card actions run locally and reconnect checks return at once.
                GUIDE_TAG = GuideManager.CheckAutoChessGuide();
                APIGame.viewManager.ShowView<AutoChessMainView>();
            }
        });
    }

    /// <summary>
    /// 发出匹配
    /// </summary>
    public void StartAutoChessMatch() {
        HUDView.Show();
        // Sends a match request with the stored session. The reply is a bare status VO that
        // replaces the current one through the setter.
        GameService.AutoChessMatch(MatchVo.Initialize(_autoChestState.session), response => {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, false, true)) {
                autoChessStatusVo = response.message as AutoChessStatusVO;
                if (autoChessStatusVo.status == AutoChessStatus.CLOSE) {
                    string str = APIGame.LOC_TEXT("AUTOCHESS_39");
                    var tip = TipContent.CreateAlertTip(str, APIGame.LOC_TEXT("BUTTON_011"));
                    // In the CLOSE stage an alert is shown. Closing it pops every view and writes
                    // the latest status back into GameData.initialBean's state, so other code
                    // reading that copy sees the mode as closed.
                    SmallWindowView.Show(tip, (AlertDialog type) => { APIGame.viewManager.PopAllView(); GameData.initialBean.autoChestState.autoChessStatusVO = autoChessStatusVo; });
                } else {
                    APIGame.viewManager.ShowView<AutoChessMatchView>();
                    if (autoChessStatusVo.status == AutoChessStatus.MATCHING) {
                        // A fresh match poll starts from message id 0, and clearing the stop flag
                        // lets callbacks from the new chain be processed.
                        msgId = 0;
                        bStopMsgPool = false;
                        PollMatchMsg();
                    } else if (autoChessStatusVo.status == AutoChessStatus.MATCHING_SUCCEED) {
                        AutoChessBattleStart();
                    }
                }
            }
            else {
                // For error codes listed in ErrorDispose, the state is re-checked.
                ErrorDispose(response, () => StartAutoChessMatch());
            }
        });
    }

    /// <summary>
    /// Same flow as StartAutoChessMatch, but through the robot match request; the reply is handled
    /// identically.
    /// </summary>
    public void StartAutoChessRobotMatch() {
        HUDView.Show();
        GameService.AutoChessStartRobotMatch(MatchVo.Initialize(_autoChestState.session), response => {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, false, true)) {
                autoChessStatusVo = response.message as AutoChessStatusVO;
                if (autoChessStatusVo.status == AutoChessStatus.CLOSE) {
                    string str = APIGame.LOC_TEXT("AUTOCHESS_39");
                    var tip = TipContent.CreateAlertTip(str, APIGame.LOC_TEXT("BUTTON_011"));
                    SmallWindowView.Show(tip, (AlertDialog type) => { APIGame.viewManager.PopAllView(); GameData.initialBean.autoChestState.autoChessStatusVO = autoChessStatusVo; });
                } else {
                    APIGame.viewManager.ShowView<AutoChessMatchView>();
                    if (autoChessStatusVo.status == AutoChessStatus.MATCHING) {
                        msgId = 0;
                        bStopMsgPool = false;
                        PollMatchMsg();
                    } else if (autoChessStatusVo.status == AutoChessStatus.MATCHING_SUCCEED) {
                        AutoChessBattleStart();
                    }
                }
            }
            else {
                ErrorDispose(response, () => StartAutoChessRobotMatch());
            }
        });
    }

    /// <summary>
    /// 取消匹配
    /// </summary>
    public void CancelAutoChessMatch(Action callback = null) {
        HUDView.Show();
        // Needs a status with a matching section for the topic. On success, setting bStopMsgPool
        // makes any pending poll reply return without polling again, which ends the chain.
        GameService.AutoChessCancelMatch(autoChessStatusVo.matching.topic, GameData.actorId, _autoChestState.session, (response) => {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true, true)) {
                autoChessStatusVo = response.message as AutoChessStatusVO;
                bStopMsgPool = true;
                if (callback != null) {
                    callback();
                }
            } else {
                ErrorDispose(response, callback, CancelAutoChessMatch);
            }
        });
    }

    #region 匹配服务

    /// <summary>
    /// 最后的一条消息的id
    /// </summary>
    private int msgId = 0;
    /// <summary>
    /// Set to end the match poll chain: a reply that sees it true returns without scheduling
    /// another poll.
    /// </summary>
    private bool bStopMsgPool = false;
    /// <summary>
    /// Poll chain generation shared by match and battle polling. Each poll captures the value;
    /// bumping it makes replies from earlier chains return without acting.
    /// </summary>
    private int pollChainId = 0;

    /// <summary>
    /// 轮询队列
    /// </summary>
    private void PollMatchMsg() {
        // The chain also ends on its own once the stored status leaves MATCHING, for example after
        // a cancel reply.
        if (autoChessStatusVo.status != AutoChessStatus.MATCHING) {
            return;
        }
        // Captured per request so the callback can tell whether a newer chain has started while
        // this request was in flight.
        int chain = pollChainId;
        GameService.AutoChessMatchPoll(GameData.actorId, autoChessStatusVo.matching.topic, msgId, _autoChestState.session, (response) => {
            if (bStopMsgPool || chain != pollChainId) {
                return;
            }
            // Error code -1 skips to the next message id and polls again. It is not passed to
            // CheckResponse.
            if (response.error != null && response.error.errorCode == -1) {
                msgId++;
                PollMatchMsg();
            } else if (GameUtil.CheckResponse(response, false, true)) {
                //返回无变化
                if (response.message == null) {
                    // An empty reply means nothing changed: it polls again with the same msgId.
                    PollMatchMsg();
                    return;
                }
                autoChessStatusVo = response.message as AutoChessStatusVO;
                autoChessStatusVo.Notify(AUTOCHESS_DATA_CHANGED);
                // Once matching has succeeded the battle is started and match polling stops.
                // Otherwise msgId advances by one per received message, and polling continues.
                if (autoChessStatusVo.status == AutoChessStatus.MATCHING_SUCCEED) {
                    AutoChessBattleStart();
                    bStopMsgPool = true;
                }
                //继续轮询
                else {
                    msgId++;
                    PollMatchMsg();
                }
            }
        });
    }

    #endregion

    #region 战斗服务

    /// <summary>
    /// 开始战斗
    /// </summary>
    private void AutoChessBattleStart() {
        HUDView.Show();
        // Needs a status whose battle section holds the topic. On success the match view is
        // replaced by the fight view, and battle polling starts only when the reply is in the
        // BATTLE stage.
        GameService.AutoChessBattleStart(GameData.actorId, autoChessStatusVo.battle.topic, _autoChestState.session, (response) => {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, false, true)) {
                autoChessStatusVo = response.message as AutoChessStatusVO;
                APIGame.viewManager.RemoveView<AutoChessMatchView>();
                APIGame.viewManager.ShowView<AutoChessFightView>();
                if (autoChessStatusVo.status == AutoChessStatus.BATTLE) {
                    battleMsgId = 0;
                    bStopBattlePool = false;
                    // Starting a new chain here makes any match poll still in flight ignore its
                    // reply.
                    pollChainId++;
                    PollBattleMsg();
                }
            }
            else {
                ErrorDispose(response, () => AutoChessBattleStart());
            }
        });
    }

    /// <summary>
    /// Battle poll cursor. Unlike msgId, it is taken from the msgId field of the last status
    /// received.
    /// </summary>
    private int battleMsgId = 0;
    /// <summary>
    /// Set to end the battle poll chain; also set by AutoChessSurrender once the battle is over.
    /// </summary>
    private bool bStopBattlePool = false;

    private void PollBattleMsg() {
        if (autoChessStatusVo.status != AutoChessStatus.BATTLE) {
            return;
        }
        int chain = pollChainId;
        GameService.AutoChessBattlePoll(GameData.actorId, battleMsgId, autoChessStatusVo.battle.topic, _autoChestState.session, (response) => {
            if (bStopBattlePool || chain != pollChainId) {
                return;
            }
            // On error code -1 the battle poll repeats with the same cursor.
            if (response.error != null && response.error.errorCode == -1) {
                PollBattleMsg();
            } else if (GameUtil.CheckResponse(response, false, true)) {
                if (response.message == null) {
                    PollBattleMsg();
                    return;
                }
                autoChessStatusVo = response.message as AutoChessStatusVO;
                autoChessStatusVo.Notify(AUTOCHESS_DATA_CHANGED);
                // The cursor comes from the server reply. The chain ends when the battle status is
                // OVER; otherwise another poll is sent at once.
                battleMsgId = autoChessStatusVo.msgId;
                if (autoChessStatusVo.battle.status == BattleStatus.OVER) {
                    bStopBattlePool = true;
                } else {
                    PollBattleMsg();
                }
            }
        });
    }
    #endregion

    /// <summary>
    /// 抢牌
    /// </summary>
    public void RobCard(int cardId, Action callback) {
        // In guide mode the callback runs at once and no request is queued.
        if (GUIDE_TAG) {
            if (callback != null) {
                callback();
            }
            return;
        }
        // The request is built inside a delegate, so it reads the topic and session when
        // QueueAction runs it, not when RobCard is called.
        Action d = delegate () {
            GameService.AutoChessRobCard(GameData.actorId, autoChessStatusVo.battle.topic, cardId, _autoChestState.session, (response) => {
                if (GameUtil.CheckResponse(response, true, true)) {
                    if (callback != null) {
                        callback();
                    }
                    // On both paths the delegate ends with a call on QueueAction: Over after
                    // success, CleanOrNext after an error. The same pattern holds in every queued
                    // card action below.
                    QueueAction.Instance.Over();
                } else {
                    ErrorDispose(response);
                    QueueAction.Instance.CleanOrNext(_cleanActionQueue);
                }
            });
        };
        QueueAction.Instance.Add(d);
    }

    /// <summary>
    /// 让INPC代打
    /// </summary>
    public void AutoChessHandsOff(Action callback = null) {
        if (GUIDE_TAG) {
            if (callback != null) {
                callback();
            }
            return;
        }
        Action d = delegate () {
            GameService.AutoChessHandsOff(GameData.actorId, autoChessStatusVo.battle.topic, _autoChestState.session, (response) => {
                if (GameUtil.CheckResponse(response, true, true)) {
                    // Writes the backing field directly, so unlike other replies this one skips
                    // DisposeVoChange and does not refresh the cached battle status.
                    _autoChessStatusVo = response.message as AutoChessStatusVO;
                    if (callback != null) {
                        callback();
                    }
                    QueueAction.Instance.Over();
                } else {
                    ErrorDispose(response);
                    QueueAction.Instance.CleanOrNext(_cleanActionQueue);
                }
            });
        };
        QueueAction.Instance.Add(d);
    }

    /// <summary>
    /// 投降
    /// </summary>
    /// <param name="callback"></param>
    public void AutoChessSurrender(Action callback = null) {
        // Sent directly, not through QueueAction, and without a guide-mode check. When the reply
        // shows the battle OVER, the fight view is swapped for the report and battle polling
        // stops.
        GameService.AutoChessSurrender(GameData.actorId, autoChessStatusVo.battle.topic, _autoChestState.session, (response) => {
            if (GameUtil.CheckResponse(response, true, true)) {
                autoChessStatusVo = response.message as AutoChessStatusVO;
                if (autoChessStatusVo.battle.status == BattleStatus.OVER) {
                    APIGame.viewManager.RemoveView<AutoChessFightView>();
                    APIGame.viewManager.ShowView<AutoChessTotalReport>();
                    bStopBattlePool = true;
                }
                if (callback != null) {
                    callback();
                }
            } else {
                ErrorDispose(response, callback, AutoChessSurrender);
            }
        });
    }

    /// <summary>
    /// 合并
    /// </summary>
    public void AutoChessCombineCard(CombineCard vo, Action<bool> callback = null) {
        if (GUIDE_TAG) {
            // The combine sound depends on whether the formula's result card has maximum rarity.
            // Guide mode plays it locally and reports the current hand limit flag.
            if (DataHelper.GetMahjongCardFromFormulas(vo.formulaId).bMaxRarity) {
                APIGame.audioManager.PlaySoundFx("autochess_ronghe_02", "autochess_ronghe_02");
            } else {
                APIGame.audioManager.PlaySoundFx("autochess_ronghe_01", "autochess_ronghe_01");
            }
            if (callback != null) {
                // The bool passed to the callback is handCardsLimit from the status in effect; on
                // the server path that is the updated status.
                callback(autoChessStatusVo.handCardsLimit);
            }
            return;
        }
        Action d = delegate () {
            // The session is copied into the request object when the queued delegate runs, so it
            // uses the session current at send time.
            vo.session = _autoChestState.session;
            GameService.AutoChessCombineCard(autoChessStatusVo.battle.topic, vo, response => {
                if (GameUtil.CheckResponse(response, true, true)) {
                    autoChessStatusVo = response.message as AutoChessStatusVO;
                    if (DataHelper.GetMahjongCardFromFormulas(vo.formulaId).bMaxRarity) {
                        APIGame.audioManager.PlaySoundFx("autochess_ronghe_02", "autochess_ronghe_02");
                    } else {
                        APIGame.audioManager.PlaySoundFx("autochess_ronghe_01", "autochess_ronghe_01");
                    }
                    if (callback != null) {
                        callback(autoChessStatusVo.handCardsLimit);
                    }
                    QueueAction.Instance.Over();
                } else {
                    ErrorDispose(response);
                    QueueAction.Instance.CleanOrNext(_cleanActionQueue);
                }
            });
        };
        QueueAction.Instance.Add(d);
    }

    /// <summary>
    /// 上场
    /// </summary>
    public void AutoChessMoveCard(MoveCard mc, Action callback = null) {
        // Guide mode runs the callback and dispatches the formation change event without
        // contacting the server.
        if (GUIDE_TAG) {
            if (callback != null) {
                callback();
            }
            superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "AUTOCHESS_FORMATION_CHANGE");
            return;
        }
        Action d = delegate () {
            mc.session = _autoChestState.session;
            GameService.AutoChessMoveCard(autoChessStatusVo.battle.topic, mc, response => {
                if (GameUtil.CheckResponse(response, true, true)) {
                    autoChessStatusVo = response.message as AutoChessStatusVO;
                    if (callback != null) {
                        callback();
                    }
                    superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "AUTOCHESS_FORMATION_CHANGE");
                    QueueAction.Instance.Over();
                } else {
                    ErrorDispose(response);
                    QueueAction.Instance.CleanOrNext(_cleanActionQueue);
                }
            });
        };
        QueueAction.Instance.Add(d);
    }

    /// <summary>
    /// 交换
    /// </summary>
    public void AutoChessSwapCard(SwapCard sc, Action callback = null) {
        if (GUIDE_TAG) {

            // Guide mode plays the swap sound, runs the callback and dispatches the formation
            // change event, in the same order as the server path.
            APIGame.audioManager.PlaySoundFx("autochess_jiaohuan", "autochess_jiaohuan");
            if (callback != null) {
                callback();
            }
            superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "AUTOCHESS_FORMATION_CHANGE");
            return;
        }
        // Logs the swap request as JSON before it is queued.
        Log.Debug("SwapCard-------->", JSON.Encode(sc));
        Action d = delegate () {
            sc.session = _autoChestState.session;
            GameService.AutoChessSwapCard(autoChessStatusVo.battle.topic, sc, response => {
                if (GameUtil.CheckResponse(response, true, true)) {
                    autoChessStatusVo = response.message as AutoChessStatusVO;
                    APIGame.audioManager.PlaySoundFx("autochess_jiaohuan", "autochess_jiaohuan");
                    if (callback != null) {
                        callback();
                    }
                    superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "AUTOCHESS_FORMATION_CHANGE");
                    QueueAction.Instance.Over();
                } else {
                    ErrorDispose(response);
                    QueueAction.Instance.CleanOrNext(_cleanActionQueue);
                }
            });
        };
        QueueAction.Instance.Add(d);
    }

    /// <summary>
    /// 放弃
    /// </summary>
    public void AutoChessAbandonCard(int cardId, Action<bool> callback = null) {
        // Guide mode reports the current hand limit flag without changing any state.
        if (GUIDE_TAG) {
            if (callback != null) {
                callback(autoChessStatusVo.handCardsLimit);
            }
            return;
        }
        Action d = delegate () {
            GameService.AutoChessAbandonCard(GameData.actorId, autoChessStatusVo.battle.topic, cardId, _autoChestState.session, (response) => {
                if (GameUtil.CheckResponse(response, true, true)) {
                    autoChessStatusVo = response.message as AutoChessStatusVO;
                    if (callback != null) {
                        callback(autoChessStatusVo.handCardsLimit);
                    }
                    QueueAction.Instance.Over();
                } else {
                    ErrorDispose(response);
                    QueueAction.Instance.CleanOrNext(_cleanActionQueue);
                }
            });
        };
        QueueAction.Instance.Add(d);
    }

    /// <summary>
    /// 取消
    /// </summary>
    public void AutoChessRestoreCard(int cardId, Action<bool> callback = null) {
        // Guide mode plays the cancel sound and reports the current hand limit flag.
        if (GUIDE_TAG) {
            APIGame.audioManager.PlaySoundFx("autochess_quxiao", "autochess_quxiao");
            if (callback != null) {
                callback(autoChessStatusVo.handCardsLimit);
            }
            return;
        }
        Action d = delegate () {
            GameService.AutoChessRestoreCard(GameData.actorId, autoChessStatusVo.battle.topic, cardId, _autoChestState.session, (response) => {
                if (GameUtil.CheckResponse(response, true, true)) {
                    autoChessStatusVo = response.message as AutoChessStatusVO;
                    APIGame.audioManager.PlaySoundFx("autochess_quxiao", "autochess_quxiao");
                    if (callback != null) {
                        callback(autoChessStatusVo.handCardsLimit);
                    }
                    QueueAction.Instance.Over();
                } else {
                    ErrorDispose(response);
                    QueueAction.Instance.CleanOrNext(_cleanActionQueue);
                }
            });
        };
        QueueAction.Instance.Add(d);
    }

    /// <summary>
    /// 自动象棋是否已经关闭
    /// </summary>
    public bool IsAutoChessCloseStatus(AutoChessStatus status) {
        return status == AutoChessStatus.CLOSE;
    }

    /// <summary>
    /// 错误处理
    /// </summary>
    /// <param name="response"></param>
    public void ErrorDispose(ServiceResponse response, Action callback1 = null, Action< Action> callback = null) {
        // For any of these listed error codes the state is re-fetched with SendCheckAutoChess,
        // which moves the views to the server's stage and restarts the matching poll chain. Other
        // codes do nothing here.
        if (response.CheckErrorCode(10006) || response.CheckErrorCode(10007) || response.CheckErrorCode(50022) || response.CheckErrorCode(50025) || response.CheckErrorCode(50019) || response.CheckErrorCode(50018) || response.CheckErrorCode(50017)) {
            SendCheckAutoChess();
        }
    }

    /// <summary>
    /// 重连，视图启动的时候请求
    /// </summary>
    public void ContinueAutoChess(bool onShow = true) {
        // Skipped entirely in guide mode. The HUD is shown and removed only when onShow is true.
        if (GUIDE_TAG) {
            return;
        }
        if (onShow) {
            HUDView.Show();            
        }
        GameService.AutoChessCheckState(GameData.actorId, (response) => {
            if (onShow) {
                HUDView.Remove();
            }
            //操作成功
            if (GameUtil.CheckResponse(response, true, true)) {
                //拿到数据
                Result<AutoChestState> vo = response.message as Result<AutoChestState>;
                _autoChestState = vo.result;
                autoChessStatusVo = _autoChestState.autoChessStatusVO;
                // In JOIN the match, fight and report views are closed and OpenAutoChess runs,
                // which sends one more state check before it opens the main view.
                if (autoChessStatusVo.status == AutoChessStatus.JOIN) {
                    APIGame.viewManager.RemoveView<AutoChessMatchView>();
                    APIGame.viewManager.RemoveView<AutoChessFightView>();
                    APIGame.viewManager.RemoveView<AutoChessTotalReport>();
                    OpenAutoChess();
                } else if (autoChessStatusVo.status == AutoChessStatus.MATCHING) {
                    var _matchView = APIGame.viewManager.GetView<AutoChessMatchView>();
                    // The match view is opened only if it is missing or inactive, so a reconnect
                    // does not open it twice.
                    if (_matchView == null || !_matchView.gameObject.activeSelf) {
                        APIGame.viewManager.ShowView<AutoChessMatchView>();
                    }
                    msgId = 0;
                    bStopMsgPool = false;
                    // The match poll restarts from message 0 in a new chain, so replies from the
                    // old chain are dropped.
                    pollChainId++;
                    PollMatchMsg();
                } else if (autoChessStatusVo.status == AutoChessStatus.MATCHING_SUCCEED) {
                    AutoChessBattleStart();
                } else if (autoChessStatusVo.status == AutoChessStatus.BATTLE) {
                    var _fightView = APIGame.viewManager.GetView<AutoChessFightView>();
                    if (_fightView == null || !_fightView.gameObject.activeSelf) {
                        APIGame.viewManager.RemoveView<AutoChessMatchView>();
                        APIGame.viewManager.ShowView<AutoChessFightView>();
                    }
                    // The battle poll restarts from cursor 0 in a new chain. Combined with the
                    // view check above, this resumes a battle already in progress.
                    battleMsgId = 0;
                    bStopBattlePool = false;
                    pollChainId++;
                    PollBattleMsg();
                }
            }
        });
    }

    /// <summary>
    /// 检查重连
    /// </summary>
    public void SendCheckAutoChess() {
        // Same routing as ContinueAutoChess but with no HUD. In JOIN it leaves the match view open
        // and closes only the fight and report views.
        if (GUIDE_TAG) {
            return;
        }
        GameService.AutoChessCheckState(GameData.actorId, (response) => {
            //操作成功
            if (GameUtil.CheckResponse(response, true, true)) {
                //拿到数据
                Result<AutoChestState> vo = response.message as Result<AutoChestState>;
                _autoChestState = vo.result;
                autoChessStatusVo = _autoChestState.autoChessStatusVO;
                if (autoChessStatusVo.status == AutoChessStatus.JOIN) {
                    APIGame.viewManager.RemoveView<AutoChessFightView>();
                    APIGame.viewManager.RemoveView<AutoChessTotalReport>();
                    OpenAutoChess();
                } else if (autoChessStatusVo.status == AutoChessStatus.MATCHING) {
                    var _matchView = APIGame.viewManager.GetView<AutoChessMatchView>();
                    if (_matchView == null || !_matchView.gameObject.activeSelf) {
                        APIGame.viewManager.ShowView<AutoChessMatchView>();
                    }
                    msgId = 0;
                    bStopMsgPool = false;
                    pollChainId++;
                    PollMatchMsg();
                } else if (autoChessStatusVo.status == AutoChessStatus.MATCHING_SUCCEED) {
                    AutoChessBattleStart();
                } else if (autoChessStatusVo.status == AutoChessStatus.BATTLE) {
                    var _fightView = APIGame.viewManager.GetView<AutoChessFightView>();
                    if (_fightView == null || !_fightView.gameObject.activeSelf) {
                        APIGame.viewManager.RemoveView<AutoChessMatchView>();
                        APIGame.viewManager.ShowView<AutoChessFightView>();
                    }
                    battleMsgId = 0;
                    bStopBattlePool = false;
                    pollChainId++;
                    PollBattleMsg();
                }
            }
        });
    }

    #region 常用检查方法

    /// <summary>
    ///是否是此轮次新摸的牌
    /// </summary>
    /// <param name="id">BattleCardVO.id</param>
    public bool isNewFormationCards(int id) {
        // Returns false when any part of the change chain is missing; otherwise it checks whether
        // a card with this id is among the formation cards of the latest change set.
        if (_autoChessStatusVo == null || _autoChessStatusVo.changes == null || _autoChessStatusVo.changes.newCards == null || _autoChessStatusVo.changes.newCards.formationCards == null) {
            return false;
        }
        int index = _autoChessStatusVo.changes.newCards.formationCards.FindIndex((BattleCardVO x) => { return x.id == id; });
        if (index == -1) {
            return false;
        } else {
            return true;
        }
    }
    #endregion
    /// <summary>
    /// 计算手牌与选中牌的可合成/赖子合成情况
    /// </summary>
    public static CombinableInfo CalculateCombinableInfo(BattleCardVO[] unselectedCards, BattleCardVO[] selectedCards, Dictionary<int, List<MahjongFormula>> combineReference = null) {
        // Fills three result sets: combinable, for cards that can join a formula; combinableJoker,
        // for cards usable with a joker; and completedFormulas, for formulas the selection already
        // fulfils. The reference table maps a mahjong card id to the formulas that contain it, and
        // is loaded from DataHelper when none is passed.
        if (combineReference == null) {
            combineReference = DataHelper.GetCombineReference();
        }
        var result = new CombinableInfo();
        // Groups the unselected cards by prototypeId, so that a requirement's count can be checked
        // against the number of available copies.
        var prototypeIndex = createProtypeIndex(unselectedCards);
        // 没有选中牌的情况，先构建索引，再按顺序遍历未选中牌
        if (selectedCards.Length == 0) {
            // With nothing selected, each normal card is tested against its own formulas and
            // against the jokers in hand. Each joker is tested for a normal card it can cover.
            foreach (var card in unselectedCards) {
                if (card.mahjongCard.type == CARD_TYPE_NORMAL) {
                    if (isCombinableCard(card, prototypeIndex, combineReference)) result.combinable.Add(card.id);
                    if (isCombinableUsingJokerCard(card, prototypeIndex)) result.combinableJoker.Add(card.id);
                } else if (card.mahjongCard.type == CARD_TYPE_JOKER) {
                    if (isCombinableJokerCard(card, unselectedCards)) result.combinableJoker.Add(card.id);
                }
            }
        }
        // 只选中一张赖子牌的情况
        else if (selectedCards.Length == 1 && selectedCards[0].mahjongCard.type == CARD_TYPE_JOKER) {
            // 星级小于等于该赖子牌的普通牌都可与其合成
            foreach (var card in unselectedCards) {
                // With a single joker selected, every unselected normal card whose star is at most
                // the joker's star qualifies. For example, a star 3 joker accepts normal cards of
                // star 1, 2 and 3.
                if (card.mahjongCard.type == CARD_TYPE_NORMAL && card.mahjongCard.star <= selectedCards[0].mahjongCard.star) {
                    result.combinableJoker.Add(card.id);
                }
            }
        } else {
            // With several cards selected, or one normal card, the selection is split into normal
            // cards and jokers.
            var _cards = new List<BattleCardVO>();
            var _jokerCards = new List<BattleCardVO>();
            foreach (var card in selectedCards) {
                if (card.mahjongCard.type == CARD_TYPE_NORMAL) _cards.Add(card);
                else if (card.mahjongCard.type == CARD_TYPE_JOKER) _jokerCards.Add(card);
            }
            // Only the first selected joker is considered, even when more are selected.
            var selectedJokerCard = _jokerCards.Count > 0 ? _jokerCards[0] : null;
            // 寻找公共的需正在合成的公式
            HashSet<MahjongFormula> possibleFormulas = null;
            // Keeps only the formulas shared by every selected normal card that has formulas;
            // cards absent from the reference are skipped. For example, A in {F1, F2} and B in
            // {F2, F3} leaves {F2}.
            foreach (var card in _cards) {
                if (!combineReference.ContainsKey(card.mahjongCard.id)) continue;
                if (possibleFormulas == null) possibleFormulas = new HashSet<MahjongFormula>(combineReference[card.mahjongCard.id]);
                else possibleFormulas.IntersectWith(combineReference[card.mahjongCard.id]);
            }
            // When no selected normal card has formulas, for example when only jokers are
            // selected, the empty result is returned.
            if (possibleFormulas == null) return result;
            // 遍历所有上述公式，处理已完成合成的情况以及替换可合牌的情况
            foreach (var formula in possibleFormulas) {
                // The selected normal cards' mahjong ids are removed one by one from each
                // formula's requirements.
                var selectedCardIds = new List<int>();
                foreach (var card in _cards) {
                    selectedCardIds.Add(card.mahjongCard.id);
                }
                // A null result means a selected card is not a remaining requirement of this
                // formula, so the formula is skipped.
                var reqirementsRemaining = removeCardsFromRequirement(formula.requirements, selectedCardIds);
                if (reqirementsRemaining == null) continue;

                // An empty remainder means the selected normal cards match the formula exactly.
                if (reqirementsRemaining.Count == 0) {
                    // 直接已可合成
                    result.completedFormulas.Add(formula);
                }
                else if (selectedJokerCard != null) {
                    // 已有赖子牌选中的情况
                    // 尝试用赖子牌替换每一个剩余需求来寻找可合成的情况
                    foreach (var requirement in reqirementsRemaining) {
                        var requiredCount = requirement.Value;
                        var requiredId = requirement.Key;
                        // The selected joker stands in for one copy of each remaining requirement
                        // in turn. For example, formula {A:2, B:1} with one A selected leaves
                        // {A:1, B:1}. Replacing A leaves {B:1}, so unselected B cards qualify if
                        // there is at least one. Replacing B leaves {A:1}, so unselected A cards
                        // qualify.
                        var requirementsRemainingWithoutRequired = removeCardsFromRequirement(reqirementsRemaining, new List<int>() { requiredId });
                        // 如果替换一张牌之后刚好已经可合成了，则公式完成
                        if (requirementsRemainingWithoutRequired.Count == 0) {
                            result.completedFormulas.Add(formula);
                        }
                        // 否则看剩余需求是否可由未选中牌满足
                        else if (isMeetRequirement(requirementsRemainingWithoutRequired, prototypeIndex)) {
                            // 则剩余需求中的所有牌可放入
                            foreach (var id in requirementsRemainingWithoutRequired.Keys) {
                                foreach (var card in prototypeIndex[id]) {
                                    result.combinableJoker.Add(card.id);
                                }
                            }
                        }
                    }
                } else {
                    // 没有赖子牌的情况
                    var selectedCardStar = selectedCards[0].mahjongCard.star;
                    // The star limit for jokers comes from the first selected card, which in this
                    // branch is not a joker.
                    var bestJokerCards = new List<BattleCardVO>();
                    // 寻找星级不低于选中牌的赖子牌，满足情况的都可以加入合成
                    foreach (var card in unselectedCards) {
                        // Unselected jokers with star at least that limit are added to
                        // combinableJoker for each formula, before the requirements are checked.
                        if (card.mahjongCard.type == CARD_TYPE_JOKER && card.mahjongCard.star >= selectedCardStar) {
                            bestJokerCards.Add(card);
                        }
                    }
                    foreach (var card in bestJokerCards) {
                        result.combinableJoker.Add(card.id);
                    }
                    // 如果剩余需求可由未选中牌满足，则这些牌可合成
                    if (isMeetRequirement(reqirementsRemaining, prototypeIndex)) {
                        // When the unselected cards cover every remaining requirement, every
                        // unselected card of each required id becomes combinable.
                        foreach (var id in reqirementsRemaining.Keys) {
                            foreach (var card in prototypeIndex[id]) {
                                result.combinable.Add(card.id);
                            }
                        }
                    }
                    // 否则要看将某个净牌替换成赖子牌之后剩余的情况，才知道是否可合成
                    else if (bestJokerCards.Count > 0) {
                        // Otherwise, if a suitable joker exists, each remaining requirement is
                        // dropped once in turn. If what is left is non-empty and covered by
                        // unselected cards, those cards are marked for a joker combination.
                        foreach (var id in reqirementsRemaining.Keys) {
                            var reqirementsWithoutRequired = removeCardsFromRequirement(reqirementsRemaining, new List<int>() { id });
                            if (reqirementsWithoutRequired.Count > 0 && isMeetRequirement(reqirementsWithoutRequired, prototypeIndex)) {
                                foreach (var subId in reqirementsWithoutRequired.Keys) {
                                    foreach (var card in prototypeIndex[subId]) {
                                        result.combinableJoker.Add(card.id);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Builds the map from prototypeId to the cards with that prototype; the order of the input
    /// array is kept within each list.
    /// </summary>
    static Dictionary<int, List<BattleCardVO>> createProtypeIndex(BattleCardVO[] cards) {
        var index = new Dictionary<int, List<BattleCardVO>>();
        foreach (var card in cards) {
            if (!index.ContainsKey(card.prototypeId)) index[card.prototypeId] = new List<BattleCardVO>();
            index[card.prototypeId].Add(card);
        }
        return index;
    }

    /// <summary>
    /// A card is combinable when at least one formula in its reference list has all requirements
    /// covered by the given index. A card with no entry is never combinable.
    /// </summary>
    static bool isCombinableCard(BattleCardVO card, Dictionary<int, List<BattleCardVO>> prototypeIndex, Dictionary<int, List<MahjongFormula>> combineReference) {
        if (!combineReference.ContainsKey(card.mahjongCard.id)) return false;
        var formulas = combineReference[card.mahjongCard.id];
        foreach (var combination in formulas) {
            if (isMeetRequirement(combination.requirements, prototypeIndex)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The star limits are fixed here: a red joker in the index covers normal cards up to star 3,
    /// and a black joker covers cards up to star 2. A star 3 card with only a black joker returns
    /// false.
    /// </summary>
    static bool isCombinableUsingJokerCard(BattleCardVO card, Dictionary<int, List<BattleCardVO>> prototypeIndex) {
        if (prototypeIndex.ContainsKey(RED_JOKER_ID) && prototypeIndex[RED_JOKER_ID].Count > 0
            && card.mahjongCard.star <= 3) {
            return true;
        }
        if (prototypeIndex.ContainsKey(BLACK_JOKER_ID) && prototypeIndex[BLACK_JOKER_ID].Count > 0
            && card.mahjongCard.star <= 2) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True as soon as one normal card has star at most the joker's star; an empty array gives
    /// false.
    /// </summary>
    static bool isCombinableJokerCard(BattleCardVO jokerCard, BattleCardVO[] cards) {
        foreach (var card in cards) {
            if (card.mahjongCard.type == CARD_TYPE_NORMAL && card.mahjongCard.star <= jokerCard.mahjongCard.star) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each requirement key needs at least as many indexed cards as its count. Missing keys fail,
    /// and an empty requirement set returns true.
    /// </summary>
    static bool isMeetRequirement(Dictionary<int, int> requirements, Dictionary<int, List<BattleCardVO>> prototypeIndex) {
        foreach (var requirement in requirements) {
            if (!prototypeIndex.ContainsKey(requirement.Key) || prototypeIndex[requirement.Key].Count < requirement.Value) return false;
        }
        return true;
    }

    /// <summary>
    /// Works on a copy, so the caller's dictionary is never changed. For example, {5:2, 7:1} minus
    /// [5, 7] gives {5:1}, and minus [9] gives null. A key whose count reaches zero is removed, so
    /// an empty result means all requirements are met.
    /// </summary>
    static Dictionary<int, int> removeCardsFromRequirement(Dictionary<int, int> requirements, List<int> ids) {
        var newRequirements = new Dictionary<int, int>(requirements);
        foreach (var id in ids) {
            if (!newRequirements.ContainsKey(id)) return null;
            newRequirements[id]--;
            if (newRequirements[id] == 0) newRequirements.Remove(id);
        }
        return newRequirements;
    }
}
