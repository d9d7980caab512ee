using System;
using System.Collections.Generic;
using FullSerializer;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Starting battles: a site's battle, a replay, the guide's battle, and the deduce of a real-time match.
/// </summary>
public static partial class GameUtil
{
    /// <summary>
    /// A real-time match is being deduced by the server (its answer has not come yet).
    /// </summary>
    public static bool isOnDeduce { get; set; }

    /// <summary>
    /// 战斗编号的前缀 (shown before a game id).
    /// </summary>
    public static string PreFixGameId()
    {
        return "ID:";
    }

    /// <summary>
    /// 开始关卡战斗: the server opens the battle of the site (id, random numbers, drops), then the battle scene shows it.
    /// Without a form the site's own attack team fights; without a defense form the site's defenders.
    /// </summary>
    public static void StartCombat(int siteId, CombatForm form = null, CombatForm defenseForm = null, bool showHint = false)
    {
        Site site = DataHelper.GetSite(siteId);
        // An unknown site is only logged: no request is sent and no loading screen is shown.
        if (site == null)
        {
            Log.Error("StartCombat: no site", siteId);
            return;
        }
        UnityAction request = delegate()
        {
            GameService.StartCombat(siteId, form, delegate(ServiceResponse response)
            {
                LoadingView loadingView = APIGame.viewManager.GetView<LoadingView>();
                // On failure the loading screen is taken down here. On success it stays up until
                // ShowCombat stashes it.
                if (!CheckResponse(response))
                {
                    if (loadingView != null)
                    {
                        loadingView.Remove();
                    }
                    return;
                }
                CombatStartResult result = (response.message as Result<CombatStartResult>).result;
                // Fitness comes with the result only when the battle cost some, so it is updated
                // only then.
                if (result.fitness != null)
                {
                    GameData.actor.fitness = result.fitness;
                    GameData.actor.Notify(Actor.FITNESS_CHANGED, result.fitness.value);
                }

                CombatInitTeamVO attackTeam = form != null ? CombatInitTeamVO.CreateAttackTeam(form.form, site) : site.GetCombatAttackTeam();
                // The site's member limit applies to whichever attack team was built, the form's
                // or the site's.
                attackTeam.maxMember = site.attackerMemberLimit;
                CombatInitDataVO initData = new CombatInitDataVO();
                initData.roundLimit = site.roundLimit;
                // The battle draws from the random numbers the server sent, not from local ones.
                initData.randomNumberList = result.randomValues;
                initData.initTeamAttack = attackTeam;
                initData.initTeamDefense = defenseForm != null ? CombatInitTeamVO.CreateTrialDefenseTeam(defenseForm.form, site) : site.GetCombatDefenseTeam();
                initData.initMap = CombatInitMapVO.TransformFromSiteMap(site.id, site.siteMap);
                // Traps are used only when the site map has trap data; null and empty both mean
                // none.
                initData.needTrap = !string.IsNullOrEmpty(site.siteMap.trapData);

                CombatStartData startData = new CombatStartData();
                startData.combatId = result.combatId;
                startData.site = site;
                startData.combatInitData = initData;
                startData.showHint = showHint;
                startData.droppings = result.droppings;

                ShowCombat(startData);
                // The mission event is sent only after the battle scene has been asked to open.
                APIGame.ddnaManager.SendMissionStatus(DDNAManager.DDNA_EVENT_MISSION_STARTED, site.id.ToString(), site.name, site.GetBelongChapter().id.ToString(), string.Empty);
            });
        };
        StartWithLoading(request, null);
    }

    /// <summary>
    /// 回放战斗: the record of the game (unless its report is given) is fetched, then played from the view of the attacker.
    /// </summary>
    public static void StartReplayCombat(RivalVO attacker, RivalVO defender, long gameId, int gameType, bool fromChat = false, Action callback = null)
    {
        StartReplay(attacker, defender, gameId, gameType, null, fromChat, callback);
    }

    public static void StartReplayCombat(RivalVO attacker, RivalVO defender, long gameId, int gameType, CombatReportVO reportVo, bool fromChat)
    {
        StartReplay(attacker, defender, gameId, gameType, reportVo, fromChat, null);
    }

    // A replay shared in the chat.
    public static void StartReplayCombat(ActorInfoVO attacker, ActorInfoVO defender, long gameId, int gameType)
    {
        StartReplay(RivalVO.Initialize(attacker), RivalVO.Initialize(defender), gameId, gameType, null, true, null);
    }

    private static void StartReplay(RivalVO attacker, RivalVO defender, long gameId, int gameType, CombatReportVO reportVo, bool fromChat, Action callback)
    {
        ReplayCombatVO replay = new ReplayCombatVO();
        replay.attacker = attacker;
        replay.defender = defender;
        replay.gameId = gameId;
        replay.gameType = gameType;
        replay.fromChat = fromChat;
        replay.reportVo = reportVo;

        UnityAction request = delegate()
        {
            // A given report skips the fetch, and the callback still runs once the battle is
            // shown.
            if (replay.reportVo != null)
            {
                ShowCombat(replay);
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            GameService.GetCombatRecord(gameId, gameType, delegate(ServiceResponse response)
            {
                // The HUD is removed on both the failure and the success path.
                HUDView.Remove();
                if (!CheckResponse(response))
                {
                    LoadingView loadingView = APIGame.viewManager.GetView<LoadingView>();
                    if (loadingView != null)
                    {
                        loadingView.Remove();
                    }
                    return;
                }
                // The record comes as a JSON string and is decoded into the report before showing.
                replay.reportVo = JSON.Decode<CombatReportVO>((response.message as Result<string>).result);
                ShowCombat(replay);
                if (callback != null)
                {
                    callback();
                }
            });
        };
        LoadingDataRivalVoWithId loadingData = new LoadingDataRivalVoWithId();
        loadingData.combatType = -1;
        loadingData.replayType = gameType;
        loadingData.challenger = attacker;
        loadingData.rivaler = defender;
        loadingData.gameId = gameId;
        StartWithLoading(request, loadingData);
    }

    /// <summary>
    /// 新手引导战斗: the guide's recorded battle, played with the player's clicks.
    /// </summary>
    public static void StartGuideCombat(GuideCombat guideCombat)
    {
        StartWithLoading(delegate()
        {
            ShowCombat(guideCombat);
        }, null);
    }

    /// <summary>
    /// 推演实时对战: the server replays the match of the game and answers where it stands (the view models take it by notice).
    /// </summary>
    public static void DeduceCombatGame(PvpCombatGame combatGame)
    {
        // The flag is cleared only by a deduce answer, by reconnectOut, or by an exception from
        // Connect or Deduce. Any other end of the connection leaves it set.
        isOnDeduce = true;
        LadderUtils.combatGame = combatGame;
        LadderUtils.GAME_ID = Utils.CheckLong(combatGame.game.id);
        // A game without data sends empty strings for both DATA and MD5.
        LadderUtils.DATA = combatGame.data != null ? combatGame.data.data : string.Empty;
        LadderUtils.MD5 = combatGame.data != null ? combatGame.data.md5 : string.Empty;
        int combatType = combatGame.game.type;

        CombatLadderMessage message = new CombatLadderMessage();
        message.OnAckResultMessage = delegate(string ack) { };
        message.ResultMessageEvent = delegate(LadderResultMessageEvent type)
        {
            if (type == LadderResultMessageEvent.reconnectOut)
            {
                isOnDeduce = false;
            }
        };
        message.OnPvpResultMessage = delegate(fsData data)
        {
            LadderMessageResult result = JSON.Decode<LadderMessageResult>(data);
            // Messages other than "deduce" are ignored, and the connection stays open for them.
            if (result == null || result.eventName != "deduce")
            {
                return;
            }
            isOnDeduce = false;
            // Only the first deduce answer is used, since the connection is closed here.
            message.Disconnect();
            CombatPvPDeduceVO deduce = JSON.Decode<CombatPvPDeduceVO>(result.data);
            // A friendly duel posts its own notice, so ladder listeners do not get it.
            string notice = combatType == CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL ? "DEDUCE_FRIENDLY_BATTLE_RECEIVED" : MD5DataBean.LADDER_COMBAT_DEDUCE;
            NotificationCenter.GetInstance().Notify(notice, deduce);
        };
        // A failure to connect or send is only logged, and no notice is posted, so listeners wait
        // with nothing.
        try
        {
            message.Connect();
            message.Deduce(LadderUtils.ACTOR_ID, LadderUtils.GAME_ID, LadderUtils.DATA, LadderUtils.MD5);
        }
        catch (Exception e)
        {
            isOnDeduce = false;
            Log.Error("DeduceCombatGame:", e.Message);
        }
    }

    // Runs the request under the loading screen: at once when the screen is up already (the formation opened it), else
    // when the screen has come up.
    private static void StartWithLoading(UnityAction request, LoadingDataRivalVO loadingData)
    {
        LoadingView loadingView = APIGame.viewManager.GetView<LoadingView>();
        // A loading view that exists but is hidden counts as absent and is shown again.
        if (loadingView != null && loadingView.gameObject.activeSelf)
        {
            request();
            return;
        }
        UnityEvent unityEvent = new UnityEvent();
        unityEvent.AddListener(request);
        if (loadingData != null)
        {
            // When loading data is given, the event rides inside it; otherwise the event alone is
            // passed to the view.
            loadingData.unityEvent = unityEvent;
            APIGame.viewManager.ShowView<LoadingView>(loadingData);
        }
        else
        {
            APIGame.viewManager.ShowView<LoadingView>(unityEvent);
        }
    }

    // The views of the menus are set aside and the battle scene opens with its payload.
    private static void ShowCombat(object payload)
    {
        // The loading, talk and award views are stashed before the combat module is shown.
        APIGame.viewManager.Stash(
            APIGame.viewManager.GetView<LoadingView>(),
            APIGame.viewManager.GetView<TalkView>(),
            APIGame.viewManager.GetView<GameAwardView>());
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_show", payload);
        // The loading view is looked up again after the dispatch, and is marked complete only if
        // it is still there.
        LoadingView loadingView = APIGame.viewManager.GetView<LoadingView>();
        if (loadingView != null)
        {
            loadingView.IsCommunicationComplete = true;
        }
    }
}
