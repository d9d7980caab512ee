/*
 * Stores per-actor, per-event password-entry flags in PlayerPrefs and runs the client side of
 * ladder PvP combat start-up. InitCombat fills the shared LadderUtils statics, rotates the
 * defender formation and shows a LoadingView; when loading finishes, its event stashes views and
 * calls StartLadderCombat. StartLadderCombat asks GameService to start, and on success
 * DoStartCombat builds the combat init data and dispatches it to CombatModule. HandleDeduceResult
 * either reopens an unfinished combat through the same loading flow and DeduceLadderCombat, or
 * hands finished ones to SendFinishMatch. The password helpers read the password from a mode JSON
 * string.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class PvpViewModel : ViewModel
{
    /// <summary>
    /// Backing delegate for BasicMatchCompleted, raised by InvokeBasicMatch and at the start of
    /// HandleDeduceResult.
    /// </summary>
    private Action<bool, int> basicMatchCompleted;
    /// <summary>
    /// Holds the last value given to SetIsEnterpassword; GetIsEnterpassword reads PlayerPrefs, not
    /// this field.
    /// </summary>
    bool _bEnterPassword;
    public event Action<bool, int> BasicMatchCompleted
    {
        add { basicMatchCompleted += value; }
        remove { basicMatchCompleted -= value; }
    }

    /// <summary>
    /// The key is the prefix followed by the actor id and eventId with no separator, so actor 12
    /// and event 3 give a key ending in "123". The flag is stored as 1 or 0 and saved to disk at
    /// once.
    /// </summary>
    public void SetIsEnterpassword(int eventId , bool bEnterPassword)
    {
        _bEnterPassword = bEnterPassword;
        var val = _bEnterPassword ? 1 : 0;
        PlayerPrefs.SetInt("PREFS_KEY_ACTIVITY_CHALLENGE_ENTER_PASSWORD" + GameData.actor.id + eventId, val);
        PlayerPrefs.Save();
    }

    public bool GetIsEnterpassword(int eventId)
    {
        // A missing key gives false, and only a stored 1 counts as entered.
        return (PlayerPrefs.HasKey("PREFS_KEY_ACTIVITY_CHALLENGE_ENTER_PASSWORD" + GameData.actor.id + eventId)
            && PlayerPrefs.GetInt("PREFS_KEY_ACTIVITY_CHALLENGE_ENTER_PASSWORD" + GameData.actor.id + eventId) == 1);
    }

    protected void InvokeBasicMatch(bool a, int b)
    {
        // The null check keeps a raise with no subscribers from throwing.
        if (null != basicMatchCompleted)
        {
            basicMatchCompleted(a, b);
        }
    }



    #region 天梯模式

    protected virtual void InitCombat(PvpMatchResultVO match, PvpCombatGame combatGame)
    {
        Log.RememberLog(true);
        int combatType = combatGame.game.type;
        var combatInitPvpDataVO = new CombatInitPvpDataVO
        {
            actorId = GameData.actor.id,
            gameId = Utils.CheckLong(match.game.id),
            mapId = match.battleMapId,
            match = match
        };
        // LadderUtils is static state shared with the rest of the ladder code, so the game id and
        // combat game are set before ReInit runs.
        LadderUtils.GAME_ID = combatInitPvpDataVO.gameId;
        LadderUtils.combatGame = combatGame;
        LadderUtils.ReInit();
        CombatInitPvpTeamVO defender = match.defenderTeamVO;
		var newdefenderformation = "";
		var siteInfo = DataHelper.GetSite(combatInitPvpDataVO.mapId);
		var siteWidth = siteInfo.siteMap.width;
		var siteHeight = siteInfo.siteMap.height;
		// Each ';'-separated entry is read as "hero|x|y". The coordinates are rotated 180 degrees
		// on the site grid, so on a 10x8 site "5|2|1" becomes "5|7|6". An entry with fewer than
		// three parts, or with non-numeric coordinates, throws here.
		var formationStrArr = defender.formation.Split(';');
		foreach (string formationItem in formationStrArr) {
			String[] heroInfo = formationItem.Split('|');
			// A ';' is added only before the second and later entries, so the rebuilt string has
			// no leading separator.
			if (!string.IsNullOrEmpty(newdefenderformation)) {
				newdefenderformation += ";";
			}
			newdefenderformation += heroInfo[0] + "|" + (siteWidth - 1 - int.Parse(heroInfo[1])) + "|" + (siteHeight - 1 - int.Parse(heroInfo[2]));   
		}
        combatInitPvpDataVO.attacker = match.attackerTeamVO;
        combatInitPvpDataVO.defender = match.defenderTeamVO;
        // The defender team in the init data carries the rotated formation, not the one the server
        // sent.
        combatInitPvpDataVO.defender.formation = newdefenderformation;
        combatInitPvpDataVO.randomNumbers = match.rands;
        LadderUtils.attacker = match.attacker;
        LadderUtils.defender = match.defender;
        LadderUtils.ACTOR_ID = GameData.actor.id;

        // This runs when the loading view fires the event. It stashes the loading, talk and award
        // views first, so the failure path in StartLadderCombat can restore them with StashPop.
        var LoadMatchResultSuccessEvent = new UnityEvent();
        LoadMatchResultSuccessEvent.AddListener(() =>
        {
            APIGame.viewManager.Stash(
                APIGame.viewManager.GetView<LoadingView>(),
                APIGame.viewManager.GetView<TalkView>(),
                APIGame.viewManager.GetView<GameAwardView>()
            );
            StartLadderCombat(combatInitPvpDataVO, combatGame);
        });
        LoadingDataRivalVoWithId loadingViewData = new LoadingDataRivalVoWithId
        {
            combatType = combatType,
            unityEvent = LoadMatchResultSuccessEvent,
            challenger = RivalVO.Initialize(match.attacker),
            rivaler = RivalVO.Initialize(match.defender),
            gameId = combatInitPvpDataVO.mapId
        };

        APIGame.viewManager.ShowView<LoadingView>(loadingViewData);

        // Marks server communication complete after two seconds, which lets the loading view
        // proceed to firing its event.
        Utils.SetTimeout(() =>
        {
            APIGame.viewManager.GetView<LoadingView>().IsCommunicationComplete = true;
        }, 2f, true);
    }



    protected CombatInitTeamVO CreateCombatTeam(CombatInitPvpTeamVO pvpTeamVO, Site site, bool isAttacker)
    {
        return CombatInitTeamVO.CreateCombatTeam(pvpTeamVO, site, isAttacker);
    }
    protected virtual void StartLadderCombat(CombatInitPvpDataVO combatInitPvpDataVO, PvpCombatGame combatGame, Action callback = null)
    {
        // Stays false until the server confirms the start, and is set to true only on a successful
        // response.
        LadderUtils.startCallBack = false;
        GameService.LadderCombatStartLow(combatInitPvpDataVO, combatGame.data, (ServiceResponse response) =>
        {
            if (GameUtil.CheckResponse(response)) {
                // When the message is null, combat still starts, but the think-time and AFK values
                // keep whatever LadderUtils already held.
                if (response.message != null)
                {
                    CombatPvpClientDataVO start = response.message as CombatPvpClientDataVO;
                    LadderUtils.attackerThinkTimeLeft = start.attackerThinkTimeLeft;
                    LadderUtils.defenderThinkTimeLeft = start.defenderThinkTimeLeft;
                    LadderUtils.currentExecutorThinkTime = start.currentExecutorThinkTime;
                    LadderUtils.attackerAfk = start.attackerAfk;
                    LadderUtils.defenderAfk = start.defenderAfk;
                }
                LadderUtils.startCallBack = true;
                // The optional callback runs only after DoStartCombat and only on success.
                DoStartCombat(combatInitPvpDataVO, combatGame);
				if (callback != null) {
					callback ();
				}
            }
            else
            {
                // On failure, the loading module is hidden, the stashed views are restored and
                // error message 5002 is shown as a toast.
                APIGame.moduleManager.DispaterEventToModule("LoadingModule", "LoadingModule_hide", null);
                APIGame.viewManager.StashPop();
                var msg = DataHelper.GetErrorMessage(5002);
                Toast.Show(msg);
            }
        });
    }

    /// <summary>
    /// Converts the PvP init data into a CombatInitDataVO using the site's round limit and map,
    /// creating the teams with attacker and defender flags, and sends the result to CombatModule
    /// inside a LadderCombatData.
    /// </summary>
    protected virtual void DoStartCombat(CombatInitPvpDataVO combatInitPvpDataVO, PvpCombatGame combatGame)
    {
        int combatType = combatGame.game.type;
        int siteId = combatInitPvpDataVO.mapId;
        Log.Debug("DoStartCombat:", combatType, siteId);
        Site site = DataHelper.GetSite(siteId);
        CombatInitDataVO combatInitDataVO = new CombatInitDataVO();
        combatInitDataVO.roundLimit = site.roundLimit;
        combatInitDataVO.randomNumberList = combatInitPvpDataVO.randomNumbers;
        combatInitDataVO.initTeamAttack = CreateCombatTeam(combatInitPvpDataVO.attacker, site, true);
        combatInitDataVO.initTeamDefense = CreateCombatTeam(combatInitPvpDataVO.defender, site, false);
        combatInitDataVO.initMap = CombatInitMapVO.TransformFromSiteMap(site.id, site.siteMap);
        combatInitDataVO.mode = CombatConstant.COMBAT_MODE_LADDER;
        // Traps are off by default and are turned on only by the weekly-event or friendly-duel
        // checks below.
        combatInitDataVO.needTrap = false;
        LadderCombatData ladderCombatData = new LadderCombatData
        {
            combatType = combatType,
            combatId = combatInitPvpDataVO.gameId,
            attackerId = Convert.ToInt32(combatInitPvpDataVO.attacker.actorId),
            defenderId = Convert.ToInt32(combatInitPvpDataVO.defender.actorId),
            site = site,
            combatInitData = combatInitDataVO
        };
        // The is test also rejects a null activityMode, so the cast on the next line cannot give
        // null.
        if (combatType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT && ActivityWeekly.activityMode is ModeCap)
        {
            ModeCap mode = ActivityWeekly.activityMode as ModeCap;
            combatInitDataVO.needTrap = mode.trap;
        }
        else if (combatType == CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL)
        {
            FriendlyBattleViewModel model = APIGame.viewModelManager.friendlyBattleViewModel;
            PvpEventVO vo = model.GetPvpEvent(combatInitPvpDataVO.match.game.activityId);
            if (vo != null)
            {
                var vvo = vo.GetMercenaryMode();
                // An event without a mercenary mode leaves traps off.
                combatInitDataVO.needTrap = vvo != null && vvo.trap;
            }
        }
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_show", ladderCombatData);
    }
    /// <summary>
    /// 处理遭遇推演状态
    /// </summary>
    /// <param name="combatPvPDeduceVo">战斗结果</param>
    protected virtual void HandleDeduceResult(int combatType, CombatPvPDeduceVO combatPvPDeduceVo)
    {
        if (null != basicMatchCompleted)
        {
            // Listeners are told (false, 0) before the deduce state is examined, whatever that
            // state is.
            basicMatchCompleted(false, 0);
        }
        Log.Debug("deduce combat state===>" + combatType + "-" + combatPvPDeduceVo.state + " 注: 4:战斗未结束（重启战斗）1/3 : 战斗已经结束（发送FinishCombat ,拿战报）");
        // State 4 means the combat is unfinished and must be restarted. States 1 and 3 mean it has
        // ended. Any other state does nothing here.
        if (combatPvPDeduceVo.state == 4)
        { //推演列表：战斗未结束（需要重启战斗）
            Log.RememberLog(true);
            CombatPvpClientDataVO combatPvpClientDataVo = combatPvPDeduceVo.combatPvpClientDataVo;
            // A restart needs both the client data and its deduce data. Without them, only an
            // error is logged and no view is shown.
            if (combatPvpClientDataVo != null && combatPvpClientDataVo.deduceData != null)
            {
                LadderUtils.attacker = combatPvPDeduceVo.attacker;
                LadderUtils.defender = combatPvPDeduceVo.defender;
                LadderUtils.attackerThinkTimeLeft = combatPvpClientDataVo.attackerThinkTimeLeft;
                LadderUtils.defenderThinkTimeLeft = combatPvpClientDataVo.defenderThinkTimeLeft;
                LadderUtils.currentExecutorThinkTime = combatPvpClientDataVo.currentExecutorThinkTime;
                LadderUtils.attackerAfk = combatPvpClientDataVo.attackerAfk;
                LadderUtils.defenderAfk = combatPvpClientDataVo.defenderAfk;
                var LoadMatchResultSuccessEvent = new UnityEvent();
                LoadMatchResultSuccessEvent.AddListener(() =>
                {
                    APIGame.viewManager.Stash(
                        APIGame.viewManager.GetView<LoadingView>(),
                        APIGame.viewManager.GetView<TalkView>(),
                        APIGame.viewManager.GetView<GameAwardView>()
                    );
                    // After the views are stashed, the deduce VO itself is sent to CombatModule
                    // rather than freshly built init data.
                    DeduceLadderCombat(combatPvPDeduceVo);
                });
                LoadingDataRivalVoWithId loadingViewData = new LoadingDataRivalVoWithId
                {
                    combatType = combatType,
                    unityEvent = LoadMatchResultSuccessEvent,
                    challenger = RivalVO.Initialize(combatPvPDeduceVo.attacker),
                    rivaler = RivalVO.Initialize(combatPvPDeduceVo.defender),
                    gameId = Utils.CheckInt(combatPvPDeduceVo.gameId)

                };
                APIGame.viewManager.ShowView<LoadingView>(loadingViewData);

                Utils.SetTimeout(() =>
                {
                    APIGame.viewManager.GetView<LoadingView>().IsCommunicationComplete = true;
                }, 2f, true);

            }
            else
            {
                Log.Error("Error:GameData is null(缺少布阵数据)！");
            }

        }
        else if (combatPvPDeduceVo.state == 1 || combatPvPDeduceVo.state == 3)
        { //推演列表：战斗已经结束（发送FinishCombat ,拿战报）
            SendFinishMatch(combatPvPDeduceVo);
        }
    }
    public void DeduceLadderCombat(CombatPvPDeduceVO deduceData)
    {
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_show", deduceData);
    }
    /// <summary>
    /// 推演遭遇战战斗
    /// </summary>
    /// <param name="combatGame"> 战斗游戏数据 </param>
    protected virtual void DeduceCombat(PvpCombatGame combatGame)
    {
        LoadingView loadingView = APIGame.viewManager.GetView<LoadingView>();
        CombatUIView combatView = APIGame.viewManager.GetView<CombatUIView>();

        // Returns early if a deduce is already running or the loading or combat view is visible,
        // so a second combat cannot be started over the first.
        if (GameUtil.isOnDeduce || (loadingView != null && loadingView.gameObject.activeSelf) || (combatView != null && combatView.gameObject.activeSelf))
        {
            return;
        }
        // Only basic ladder games send the deduce analytics events and set SEASON_ID from the
        // activity id.
        if (combatGame.game.type == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC)
        {
            APIGame.ddnaManager.SendGameFlow("GAMEFLOW_LADDER_DEDUCE_START", combatGame.game.id, string.Empty, string.Empty);
            LadderUtils.SEASON_ID = Utils.CheckInt(combatGame.game.activityId);
            APIGame.ddnaManager.SendGameFlow("HAND_LADDER_DEDUCE", null, string.Empty, string.Empty);
        }
        GameUtil.DeduceCombatGame(combatGame);
    }
    /// <summary>
    /// 栈发送 FinishMatch 结果
    /// </summary>
    /// <param name="combatPvPDeduceVo">推演数据</param>
    protected virtual void SendFinishMatch(CombatPvPDeduceVO combatPvPDeduceVo)
    {

    }

    #endregion
    #region  活动挑战

    /// <summary>
    /// Returns an empty string when the mode is null or empty, decodes to null, or has a null or
    /// empty password. Otherwise it returns the password.
    /// </summary>
    public string GetActivityChallengePassword(string mode)
    {
        if (string.IsNullOrEmpty(mode))
        {
            return string.Empty;
        }         
        var activityMode = JSON.Decode<ModeCap>(mode);
        if (activityMode != null)
        {
            var password = activityMode.password;

            return string.IsNullOrEmpty(password) ? string.Empty : password;
        }
        return string.Empty;
    }

    /// 是否是密码关 
    public bool IsPasswordMode(string mode)
    {
        // A mode counts as a password stage exactly when GetActivityChallengePassword returns a
        // non-empty password.
        if (GetActivityChallengePassword(mode) != string.Empty)
        {
            return true;
        }
        return false;
    }

    /// 需要输入密码
	public bool NeedInputPassword(string mode,int eventId)
    {
        // The flag is read through activityChallengeViewModel. Because the flags live in
        // PlayerPrefs keyed by actor and event, every instance sees the same value.
        if (IsPasswordMode(mode) && !APIGame.viewModelManager.activityChallengeViewModel.GetIsEnterpassword(eventId))
        {
            return true;
        }
        return false;
    }
    #endregion
}
