/*
 * Drives the arena main screen: it shows the player's ranking, remaining challenges, a challenge
 * cooldown, up to three challenger cards, the five-slot defense team and a daily award chest.
 * Refresh first pulls a fresh basic-info snapshot from the arena view model into _arenaBasicInfo,
 * and the Update methods then read that cached copy, so the fetch must come first. Two
 * once-per-second ticks count down the cooldown and the chest unlock time against server
 * milliseconds, and each stops itself at zero. Button clicks either send requests through the view
 * model, whose callbacks and events lead back into the Update methods, or dispatch show events to
 * the formation and arena modules.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ArenaMainView : BaseView
{
    public const string UI_RES_NAME = "ArenaMainPanel";

    private UIText _rankLabel;
    private UIText _rankingNumText;
    private UIText _challengesText;
    private UIText _coolDownText;
    private UIText _coolTimerText;
    private UIText _refreshBtnText;
    private UIText _clainButtonText;
    private UIText _defenseTeamText;
    private UIText _changeText;
    private UIText _countdownText;
    private UIText _openEnableText;
    private UIText _congratulationText;
    private UIText _openAmountText;
    private UIText _reachFirstTest;
    private UIText _firstDescribe;

    private GameObject _chestItem;
    private GameObject _chestProgressItem;
    private GameObject _challenger;
    private GameObject _teamList;
    private GameObject _defenseHeroGroup;
    private GameObject _challengerList;
    private GameObject _firstText;
    private GameObject _challengerGroup;

    private ArenaChestBox _chestBox;
    private ChestAnimationController _chestAnimationController;
    private Camera rtCamera;

    private Button _plusBtn;
    private Button _coolBtn;
    private Button _historyBtn;
    private Button _refreshBtn;
    private Button _claimBtn;
    private Button _changeBtn;
    private Image _defenceBackground;

    /// <summary>
    /// Server time in milliseconds when the challenge cooldown ends. 0 means no cooldown, and
    /// OpenFormationView then sees a negative remainder and lets the challenge through.
    /// </summary>
    private long _cdTime;
    /// <summary>
    /// Server time in milliseconds when the daily chest unlocks. Zero or less means the chest is
    /// already openable.
    /// </summary>
    private long _availableTime;
    private int _highestRanking = -1;
    /// <summary>
    /// Used as a one-shot flag by CheckOpenArenaViewStatus: 0 records that the player was unranked
    /// at the last check, and -1 clears that record.
    /// </summary>
    private int _currentRanking = -1;

    private ArenaBasicInfoVO _arenaBasicInfo;
    private ArenaViewModel _viewModel;
    /// <summary>
    /// Defense card slots in fill order. Each slot holds at most one card child, which is created
    /// on first use and then reused.
    /// </summary>
    private List<GameObject> _slots;
    private ActorRankingAwardVO _dailyRankingAwardVo;
    /// <summary>
    /// Runs once. It resolves UI references, sets placeholder texts and subscribes Refresh to the
    /// view model's change handler. It also sets the shared header text each time this view reaches
    /// the top of the view stack.
    /// </summary>
    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        InitCompnent();
        InitStaticLabels();
        _viewModel = APIGame.viewModelManager.arenaViewModel;
        _viewModel.ChangeHandler += Refresh;
        APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, (stackTopView) =>
        {
            if(stackTopView as BaseView == this)
            {
                APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("HEADER_TEXT_004"));
            }
        });
    }

    /// <summary>
    /// Rebuilds every section from a fresh basic-info snapshot. UpdateChest must run before
    /// UpdateChallangeAmoutText, because the latter reads the award set by UpdateChest.
    /// </summary>
    public void Refresh()
    {
        _arenaBasicInfo = _viewModel.GetArenaBasicInfo();
        UpdateRankingNumText();
        UpdateChallengeChanceText();
        UpdateCoolDownTime(_arenaBasicInfo.cdTime);
        UpdateChallengeTargetList();
        UpdateChest();
        UpdateITeam();
        CheckOpenArenaViewStatus();
        UpdateChallangeAmoutText();
    }

    /// <summary>
    /// Runs the same sequence as Refresh. It is subscribed to the view model's combat-report-closed
    /// event, so counts and ranking are re-read after a fight.
    /// </summary>
    public void OnCombatReportClosed()
    {
        _arenaBasicInfo = _viewModel.GetArenaBasicInfo();
        UpdateRankingNumText();
        UpdateChallengeChanceText();
        UpdateCoolDownTime(_arenaBasicInfo.cdTime);
        UpdateChallengeTargetList();
        UpdateChest();
        UpdateITeam();
        CheckOpenArenaViewStatus();
        UpdateChallangeAmoutText();
    }


    /// <summary>
    /// Decides whether an arena tip must be shown. Any status other than -1 is sent as the tip
    /// code. Otherwise, if the player was unranked at an earlier check and now has a rank, code 3
    /// is sent once. For example, ranking 0 sets the flag to 0, and a later ranking of 57 sends 3
    /// and resets the flag to -1.
    /// </summary>
    private void CheckOpenArenaViewStatus()
    {
        if(_arenaBasicInfo.ranking == 0)
        {
            _currentRanking = 0;
        }
        var inStatus = _arenaBasicInfo.GetInStatus();
        // A pending status takes priority and returns early, so the rank-gained tip waits for a
        // later check.
        if (inStatus != -1)
        {
            APIGame.moduleManager.DispaterEventToModule("ArenaModule", "ArenaTipsModule_show", inStatus);
            return;
        }

        if (_currentRanking == 0 && _arenaBasicInfo.ranking != 0)
        {
            // 3 is the code that ArenaTipsView.RefreshData maps to the auto-set defense team box.
            APIGame.moduleManager.DispaterEventToModule("ArenaModule", "ArenaTipsModule_show", 3);
            _currentRanking = -1;
            return;
        }
    }

    private void UpdateRankingNumText()
    {
        // Zero or a negative ranking means unranked and is shown as "--".
        _rankingNumText.text = _arenaBasicInfo.ranking <= 0 ? "--" : _arenaBasicInfo.ranking.ToString();
    }

    private void UpdateChallengeChanceText()
    {
        // Remaining chances are free plus bought minus used, clamped at zero. For example, 5 free,
        // 1 bought and 7 used gives -1, which shows as 0.
        int chance = _arenaBasicInfo.freeChallengeCount + _arenaBasicInfo.buyChallengeCount - _arenaBasicInfo.challengeCount;
        if (chance < 0) chance = 0;
        _challengesText.text = APIGame.LOC_TEXT("ARENA_TEXT_06", chance.ToString());
        // The plus button appears only when no chances remain, and its click handler is bound or
        // cleared to match.
        _plusBtn.gameObject.SetActive(chance <= 0);
        if (_plusBtn.gameObject.activeSelf)
        {
            UIEventTrigger.Get(_plusBtn).onClick = BuyChallengeChance;
        }
        else
        {
            UIEventTrigger.Get(_plusBtn).onClick = null;
        }
    }

    private void UpdateCoolDownTime(long cdTime)
    {

        // Hides the button and clears _cdTime first, so a cdTime of zero or less leaves no
        // cooldown showing.
        _coolBtn.gameObject.SetActive(false);
        _cdTime = 0;
        if (cdTime > 0)
        {
            _cdTime = cdTime;
            _coolBtn.gameObject.SetActive(true);
            // cdTime is an absolute server timestamp. The tick compares it with the current server
            // time each second.
            TickUtil.TickPerSecond(RefreshCoolDownTime);
        }
    }
    private void RefreshCoolDownTime()
    {
        // Remaining milliseconds. When it reaches zero or below, the value is clamped to 0, the
        // button is hidden and this tick unregisters itself.
        var countDown = _cdTime - TimeUtil.ServerMilliseconds;
        if (countDown <= 0)
        {
            countDown = 0;
            _coolBtn.gameObject.SetActive(false);
            TickUtil.StopPerSecondTick(RefreshCoolDownTime);
        }
        // Still written on the final tick, so the timer ends on 00:00.
        RefreshCoolDownTimeText(countDown);
    }

    private void RefreshCoolDownTimeText(long countDown)
    {
        _coolTimerText.text = TimeUtil.Format(countDown, "mm:ss");
    }

    /// <summary>
    /// Keeps the cached basic info in step with the cooldown pushed by the view model, then
    /// restarts the display and tick.
    /// </summary>
    private void OnCdTimeChanged(long cdTime)
    {
        _arenaBasicInfo.cdTime = cdTime;
        UpdateCoolDownTime(_arenaBasicInfo.cdTime);
    }

    private void UpdateChallengeTargetList()
    {
        var ranking = _arenaBasicInfo.ranking;
        // Rank 1 has no one to challenge, so the list is replaced by the first-place texts.
        if (ranking == 1)
        {
            _challengerList.gameObject.SetActive(false);
            _firstText.gameObject.SetActive(true);
            _congratulationText.text = APIGame.LOC_TEXT("ARENA_TEXT_19");
            _reachFirstTest.text = APIGame.LOC_TEXT("ARENA_TEXT_20");
            _firstDescribe.text = APIGame.LOC_TEXT("ARENA_TEXT_21");
            _challengerGroup.SetActive(true);
            return;
        }
        else
        {
            _firstText.gameObject.SetActive(false);
            _challengerList.gameObject.SetActive(true);
            // Existing card children are reused by index. New cards are cloned from the
            // _challenger template only when the list has fewer children than needed, and at most
            // three are shown.
            var childrenCount = _challengerList.transform.childCount;
            var challenges = _viewModel.GetChallengesList();

            int i = 0;
            for (; i<challenges.Count && i<3; ++i)
            {
                GameObject challengeObject = (i >= childrenCount)
                    ? GameObject.Instantiate(_challenger, _challengerList.transform, false)
                    : _challengerList.transform.GetChild(i).gameObject;
                var challengeTile = challengeObject.GetComponent<ArenaTargetCard>();
                if(challengeTile == null)
                {
                    challengeTile = challengeObject.AddComponent<ArenaTargetCard>();
                }
                challengeTile.Initialize();
                challengeTile.UpdatePrafab(challenges[i]);
                challengeTile.AddCombatCallback(Attack);
                challengeObject.SetActive(true);
            }
            // Hides the leftover children. For example, 2 challengers with 4 existing children
            // fill children 0 and 1 and hide children 2 and 3.
            for (; i < childrenCount; ++i)
            {
                GameObject challengeObject = _challengerList.transform.GetChild(i).gameObject;
                challengeObject.SetActive(false);
            }
            _challengerGroup.SetActive(true);
        }

    }
    /// <summary>
    /// Callback that each challenger card invokes with its formation.
    /// </summary>
    private void Attack(FormationVO _FormationVo)
    {
        // Status 0 re-runs the status check, which dispatches that tip instead of opening the
        // formation view.
        if(_arenaBasicInfo.GetInStatus() == 0)
        {
            CheckOpenArenaViewStatus();
        }
        else
        {
            OpenFormationView(_FormationVo);
        }
    }

    private void UpdateITeam()
    {
        // Unranked players have no defense team, so the whole defense area is hidden.
        if (_arenaBasicInfo.ranking <= 0)
        {
            _defenceBackground.gameObject.SetActive(false);
            return;
        }
        _defenceBackground.gameObject.SetActive(true);
        var formation = _viewModel.GetSelfDefenseFormation();
        // A null formation returns before touching the slots, so the previously shown cards stay
        // as they were.
        if (formation == null) return;
        var defenseForm = formation.defenseForm;
        int i = 0;
        if(defenseForm != null)
        {
            // Fills up to five slots in _slots order. If defenseForm is null, i stays 0 and every
            // slot is cleared below.
            for (; i < defenseForm.Count && i < 5; ++i)
            {
                GameObject emtryHead = _slots[i];
                var childrenCount = emtryHead.transform.childCount;
                // The first fill of a slot clones _defenseHeroGroup into it. Later fills reuse
                // child 0.
                GameObject active = (childrenCount <= 0)
                ? GameObject.Instantiate(_defenseHeroGroup, emtryHead.transform)
                : emtryHead.transform.GetChild(0).gameObject;
                active.transform.localScale = Vector3.one;
                active.transform.localPosition = new Vector2(0, 15);
                active.SetActive(true);
                var activeCard = active.GetComponent<ActiveCard>();
                if (activeCard == null)
                    activeCard = active.AddComponent<ActiveCard>();
                activeCard.Initialize();
                activeCard.UpdatePrafab(defenseForm[i]);
                activeCard.FlipHeaderImage();
            }
        }
        // Hides the card in every slot past the last hero, for example slots 3 and 4 when the team
        // has three heroes.
        for (; i < _slots.Count; ++i)
        {
            GameObject emtryHead = _slots[i];
            if (emtryHead.transform.childCount > 0)
            {
                emtryHead.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    public void UpdateChest()
    {
        _dailyRankingAwardVo = _viewModel.GetArenaDailyRankingAwardVo();
        if (_dailyRankingAwardVo == null) return;
        _availableTime = _dailyRankingAwardVo.availableTime;        
        // An unlock time of zero or less makes the chest openable at once. Otherwise the chest is
        // locked and a countdown to _availableTime starts.
        if (_availableTime <= 0)
        {
            ChestOpenEnable();
        }
        else
        {
            ChestOpenDisable();
            TickUtil.TickPerSecond(RefreshChestOpenCountDown);
        }        
    }

    private void RefreshChestOpenCountDown()
    {
        var countDown = _availableTime - TimeUtil.ServerMilliseconds;
        // On expiry the chest is not simply unlocked: CheckChestStatus also requires enough
        // challenges or first place.
        if (countDown <= 0)
        {
            CheckChestStatus();
            TickUtil.StopPerSecondTick(RefreshChestOpenCountDown);
        }
        UpdateCountDownText(countDown);
    }

    private void UpdateCountDownText(long countDown)
    {
        var countDownText = TimeUtil.Format(countDown, "HH:mm:ss");
        // Unity rich text: the localized label, then the time on a new line in white at size 23.
        _countdownText.text = string.Format("{0}\n<color=#ffffff><size=23> {1}</size></color>", APIGame.LOC_TEXT("ARENA_TEXT_07"), countDownText);
    }

    private void CheckChestStatus()
    {
        var countDown = _availableTime - TimeUtil.ServerMilliseconds;
        var chanllengeCounts = _arenaBasicInfo.challengeCount;
        var ranking = _arenaBasicInfo.ranking;
        if(countDown <= 0)
        {
            // For example, if the countdown has elapsed, 2 challenges are used and ranking is 5,
            // the chest stays locked. Ranking 1 unlocks it regardless of the count.
            if (chanllengeCounts >= 3 || ranking == 1)
            {
                ChestOpenEnable();
            }
            else
            {
                ChestOpenDisable();
            }
        }
        else
        {
            ChestOpenDisable();
        }
    }

    private void ChestOpenEnable()
    {
        _chestAnimationController.ChestState = ChestState.unlocked;
        _claimBtn.gameObject.SetActive(true);
        _countdownText.gameObject.SetActive(false);
        _chestProgressItem.SetActive(false);
        _openEnableText.text = APIGame.LOC_TEXT("ARENA_TEXT_49");
    }

    private void ChestOpenDisable()
    {
        _chestAnimationController.ChestState = ChestState.idle;
        _claimBtn.gameObject.SetActive(false);
        _countdownText.gameObject.SetActive(true);
        _chestProgressItem.SetActive(true);
    }

    private void OpenChest(GameObject go)
    {
        // Runs after the server answers. The local challenge count is reset to 0 to match the new
        // cycle. UpdateChest then sets the chest to unlocked or idle, replacing the empty state,
        // unless the refreshed award is null.
        _viewModel.SendOpenArenaAwardRequest( ()=> {
            _dailyRankingAwardVo = _viewModel.GetArenaDailyRankingAwardVo();                
            _chestAnimationController.ChestState = ChestState.empty;
            _arenaBasicInfo.challengeCount = 0;
            UpdateChest();
            UpdateChallangeAmoutText();
        });
    }

    private void EndCoolDownTime(GameObject go)
    {
        long cds;
        // cds receives the crystal cost of ending the cooldown. The return value says whether the
        // player can pay it.
        bool hasEnough = _viewModel.GetEndCDTimeCost(out cds);
        if (hasEnough)
        {
            var content = APIGame.LOC_TEXT_N("ARENA_TEXT_45", cds);
            var okText = APIGame.LOC_TEXT_N("BUTTON_009", cds);
            var cancelText = APIGame.LOC_TEXT("BUTTON_007");
            var tipContent = TipContent.CreateTodoTip(content, okText, cancelText)
                .SetTextStyle(UITextStyleType.TalkSmallContent)
                .SetButtonSytle(UITextStyleType.ButtonOk, UITextStyleType.ButtonCancel);
            // The request is sent only when the dialog closes with OK.
            SmallWindowView.Show(tipContent, (status) =>
            {
                if(status == AlertDialog.OK)
                {
                    _viewModel.SendEndCoolDownTimeRequest();
                }
            });
        }
        else
        {
            UIUtils.ShowCrystalNotEnoughTipWindow(cds);
        }
    }

    private void ClickChestBox(GameObject go)
    {
        if (_dailyRankingAwardVo != null)
        {
            APIGame.moduleManager.DispaterEventToModule("ArenaModule", "ArenaAwardModule_show", _dailyRankingAwardVo);
        }
    }

    private void OnChangeBtnClick(GameObject go)
    {
        var _FormationVo = _viewModel.GetSelfDefenseFormation();
        APIGame.moduleManager.DispaterEventToModule("FormationModule", "FormationModule_show", _FormationVo);
    }

    private void OpenFormationView(FormationVO formationVo)
    {
        // Three checks run in order, and the first that fails shows its toast. Challenges are
        // blocked while the chest is openable, while the cooldown is running and when no chances
        // remain.
        if(_dailyRankingAwardVo != null && _dailyRankingAwardVo.availableTime <= 0)
        {
            Toast.Show(APIGame.LOC_TEXT("ARENA_TEXT_50"), 2f);
            return;
        }
        // A _cdTime of 0 gives a negative remainder and passes this check.
        if(_cdTime - TimeUtil.ServerMilliseconds > 0)
        {
            Toast.Show(APIGame.LOC_TEXT("ARENA_TEXT_51"), 2f);
            return;
        }
        // Same formula as UpdateChallengeChanceText, but without clamping. Any value of zero or
        // less blocks the challenge.
        var challengeCount = _arenaBasicInfo.buyChallengeCount + _arenaBasicInfo.freeChallengeCount - _arenaBasicInfo.challengeCount;
        if (challengeCount <= 0)
        {
            Toast.Show(APIGame.LOC_TEXT("ARENA_TEXT_52"), 2f);
            return;
        }
        APIGame.moduleManager.DispaterEventToModule("FormationModule", "FormationModule_show", formationVo);
    }

    private void UpdateChallangeAmoutText()
    {
        // The progress text and pips apply only while the chest is still counting down.
        if (_dailyRankingAwardVo == null || _dailyRankingAwardVo.availableTime <= 0) return;
        // Caps the shown count at 3. For example, 5 challenges display as 3/3.
        var counts = _arenaBasicInfo.challengeCount <= 3 ? _arenaBasicInfo.challengeCount : 3;
        // 可开启宝箱次数 1/3
        _openEnableText.text = string.Format("{0}<color=#ffffff><size=18> {1}/{2}</size></color>", APIGame.LOC_TEXT("ARENA_TEXT_48"), counts, 3);
        // Expects at least three children under _chestProgressItem. Pip i is lit once more than i
        // challenges are used, so a count of 2 lights pips 0 and 1.
        for (var i = 0; i < 3; ++i)
        {
            GameObject emtryItem = _chestProgressItem.transform.GetChild(i).gameObject;
            emtryItem.SetActive(_arenaBasicInfo.challengeCount > i);
        }
    }

    private void RefreshChallengerList(GameObject go)
    {
        // The target list is rebuilt only in the request's callback.
        _viewModel.SendRefreshChallengeList(UpdateChallengeTargetList);
    }
    
    private void BuyChallengeChance(GameObject go)
    {
        int buyCount = _arenaBasicInfo.buyChallengeCount;
        long crystal;
        // Prices the next purchase, number buyCount + 1. If crystals are short, the shortfall tip
        // is shown and no dialog opens.
        bool enough = _viewModel.GetTicketCost(buyCount + 1, out crystal);
        if (!enough)
        {
            UIUtils.ShowCrystalNotEnoughTipWindow(crystal);
            return;
        }

        var title = APIGame.LOC_TEXT("ARENA_TEXT_22", 1);
        var content = APIGame.LOC_TEXT_N("ARENA_TEXT_23");
        var valueText = !enough
            ? string.Format("{0}\n{1}", APIGame.LOC_TEXT("BUTTON_008"), APIGame.LOC_TEXT("CRYSTAL_VALUE_03", crystal))
            : string.Format("{0}\n{1}", APIGame.LOC_TEXT("BUTTON_008"), APIGame.LOC_TEXT("CRYSTAL_VALUE_02", crystal));
        var okText = APIGame.LOC_TEXT("BUTTON_007");
        var tipContent = TipContent.CreateTodoTip(title, content, valueText, okText)
            .SetTextStyle(UITextStyleType.TalkContentNormal, UITextStyleType.TalkTitleBar)
            .SetButtonSytle(UITextStyleType.ButtonCancel, UITextStyleType.ButtonCancel);
        SmallWindowView.Show(tipContent, (status) =>
        {
            if (status != AlertDialog.OK) return;
            if (!enough)
            {
                UIUtils.ShowCrystalNotEnoughTipWindow(crystal);
            }
            else
            {
                // After the purchase succeeds, the chance text and plus button are redrawn from
                // the cached basic info.
                _viewModel.SendBuyChallengeCountRequest(UpdateChallengeChanceText);
            }
        });
    }



    private void OpenHistoryView(GameObject go)
    {
        _viewModel.GetArenaCombatHistories();
    }

    protected void OnCombatFormFinish(object data)
    {
        // The payload arrives through the COMBAT_FORM_FINISH event registered in AddListener. An
        // attack formation goes to a loading screen, and a defense formation is saved.
        var formation = data as FormationVO;
        if(formation.formationType == FormationVO.FormType.Attack)
        {
            var unityEvent = new UnityEvent();
            // Combat starts only when the loading view invokes this event.
            unityEvent.AddListener(()=> {
                _viewModel.StartCombat(formation);
            });
            var uiParam = new LoadingDataRivalVO { combatType = 3, unityEvent = unityEvent, challenger = _viewModel.GetChallengerVO(), rivaler = formation.rivalVo };
            APIGame.viewManager.ShowView<LoadingView>(uiParam);
        }
        else if(formation.formationType == FormationVO.FormType.Defense)
        {
            _viewModel.SaveCombatForm(formation);
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        // Hidden on exit. UpdateChallengeTargetList shows it again on the next refresh.
        _challengerGroup.SetActive(false);
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_refreshBtn).onClick = RefreshChallengerList;
        UIEventTrigger.Get(_coolBtn).onClick = EndCoolDownTime;
        UIEventTrigger.Get(_changeBtn).onClick = OnChangeBtnClick;
        UIEventTrigger.Get(_chestItem).onClick = ClickChestBox;
        UIEventTrigger.Get(_historyBtn).onClick = OpenHistoryView;
        UIEventTrigger.Get(_claimBtn).onClick = OpenChest;      
        
        // Each subscription here has a matching removal in RemoveListener, so the view can be
        // re-entered without duplicate handlers.
        APIGame.eventManager.Register(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
        _viewModel.OnNameChanged += CheckOpenArenaViewStatus;
        _viewModel.OnDefenseFormChanged += UpdateITeam;
        _viewModel.OnCdTimeChanged += OnCdTimeChanged;
        _viewModel.OnCombatReportClosed += OnCombatReportClosed;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_refreshBtn).onClick = null;
        UIEventTrigger.Get(_coolBtn).onClick = null;
        UIEventTrigger.Get(_changeBtn).onClick = null;
        UIEventTrigger.Get(_chestItem).onClick = null;
        UIEventTrigger.Get(_historyBtn).onClick = null;
        UIEventTrigger.Get(_claimBtn).onClick = null;

        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
        _viewModel.OnNameChanged -= CheckOpenArenaViewStatus;
        _viewModel.OnDefenseFormChanged -= UpdateITeam;
        _viewModel.OnCdTimeChanged -= OnCdTimeChanged;
        _viewModel.OnCombatReportClosed -= OnCombatReportClosed;
        // Also stops the chest countdown tick, so RefreshChestOpenCountDown does not keep firing
        // after listeners are removed.
        TickUtil.StopPerSecondTick(RefreshChestOpenCountDown);
    }

    private void InitStaticLabels()
    {
        _rankLabel.text = APIGame.LOC_TEXT("ARENA_TEXT_01");
        // Placeholder values that stay visible until the first Refresh replaces them.
        _challengesText.text = APIGame.LOC_TEXT("ARENA_TEXT_02", 0);
        _coolDownText.text = APIGame.LOC_TEXT("ARENA_TEXT_04");
        _coolTimerText.text = "00:00";
        _refreshBtnText.text = APIGame.LOC_TEXT("ARENA_BTN_01");
        _changeText.text = APIGame.LOC_TEXT("ARENA_BTN_03");
        _clainButtonText.text = APIGame.LOC_TEXT("BUTTON_015");
        _defenseTeamText.text = APIGame.LOC_TEXT("ARENA_TEXT_05");
        _openEnableText.text = APIGame.LOC_TEXT("ARENA_TEXT_43");
        _countdownText.text = APIGame.LOC_TEXT_N("ARENA_TEXT_07", "00:00:00");
    }
    private void InitCompnent()
    {
        // Indices refer to the prefab's uiComponents arrays. Any change to the prefab's component
        // order must be reflected here.
        this._rankLabel = this.uiComponents.texts[0] as UIText;
        this._rankingNumText = this.uiComponents.texts[1] as UIText;
        this._challengesText = this.uiComponents.texts[2] as UIText;
        this._coolDownText = this.uiComponents.texts[3] as UIText;
        this._coolTimerText = this.uiComponents.texts[4] as UIText;
        this._refreshBtnText = this.uiComponents.texts[5] as UIText;
        this._clainButtonText = this.uiComponents.texts[6] as UIText;
        this._defenseTeamText = this.uiComponents.texts[7] as UIText;
        this._changeText = this.uiComponents.texts[8] as UIText;
        this._countdownText = this.uiComponents.texts[9] as UIText;
        this._openEnableText = this.uiComponents.texts[10] as UIText;
        this._congratulationText = this.uiComponents.texts[11] as UIText;
        this._reachFirstTest = this.uiComponents.texts[12] as UIText;
        this._firstDescribe = this.uiComponents.texts[13] as UIText;

        this._firstText = this.uiComponents.objs[0];
        this._challengerList = this.uiComponents.objs[1];
        this._challengerGroup = this.uiComponents.objs[2];
    
        // objs[4] and objs[5] are clone templates for defense cards and challenger cards.
        this._defenseHeroGroup = this.uiComponents.objs[4];                                             
        this._challenger = this.uiComponents.objs[5];      
        this._chestBox = this.uiComponents.objs[10].AddComponent<ArenaChestBox>();
        this._chestBox.Initialize();

        // Slot order defines which object receives the first defense hero: objs[9] first and
        // objs[3] last.
        this._slots = new List<GameObject>(5)
        {
            this.uiComponents.objs[9],
            this.uiComponents.objs[8],
            this.uiComponents.objs[7],
            this.uiComponents.objs[6],
            this.uiComponents.objs[3]
        };
            
        this._plusBtn = this.uiComponents.buttons[0];
        this._coolBtn = this.uiComponents.buttons[1];
        this._historyBtn = this.uiComponents.buttons[2];
        this._refreshBtn = this.uiComponents.buttons[3];
        this._claimBtn = this.uiComponents.buttons[4];
        this._changeBtn = this.uiComponents.buttons[5];

        this._defenceBackground = this.uiComponents.images[1];
        this._chestProgressItem = this.uiComponents.objs[11];

        _chestAnimationController = uiComponents.objs[14].AddComponent<ChestAnimationController>();
        _chestAnimationController.animator = _chestAnimationController.GetComponent<Animator>();
        rtCamera = uiComponents.objs[12].GetComponent<Camera>();
        // Builds a single-layer mask as 2 to the power of the layer index. If the layer name is
        // not found, NameToLayer returns -1, which gives 0.5 and casts to 0, so the mask renders
        // nothing.
        rtCamera.cullingMask = (int)Math.Pow(2, LayerMask.NameToLayer("FontUI"));
        _chestItem = uiComponents.objs[13];
        _chestItem.SetActive(true);
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        // Runs the first full Refresh once the enter transition completes, then writes a
        // PlayerPrefs entry under the given key.
        Refresh();
        PlayerPrefs.SetString("PVPUNLOCK_ANIMATION_SELECTED", "PVPUNLOCK_ANIMATION_SELECTED");
    }
}
