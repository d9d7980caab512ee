/*
 * Builds the end-of-battle report dialog from a CombatResultVO. It picks a layout from the type of
 * the chapter that the fought site belongs to, then shows victory or defeat art, stars, sounds,
 * analytics events and a row of reward cards, and wires the end, retry, next-site and tips
 * buttons. The view lifecycle drives it in order: Init caches widgets by index from the prefab's
 * UIComponents arrays, OnEnter hides everything and destroys old cards, AddEffectToView reads the
 * result and calls ShowReport, and OnExit destroys cards and effects. Reward cards are added by a
 * coroutine that paces them and can pause while a new-hero view is open. The chapter type stored
 * by ShowReport later decides where each button navigates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using superFunction;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The fields hold widgets found by position in InitComponent. They also hold the result and site
/// state that the button handlers read after the report is shown.
/// </summary>
public class CombatReportView : Dialog
{
    public const string UI_RES_NAME = "CombatReportPanel";

    //PVP
    private GameObject _pvpeffectPos;
    /// <summary>
    /// These are the head cards for the two sides. InitPVPComponent creates them and pulls the
    /// rank, name and guild widgets below from each card's own UIComponents.
    /// </summary>
    private PlayerHeadCard _playerHeadUp;
    private PlayerHeadCard _playerHeadDown;
    private IconText _playerUpRank;
    private IconText _playerDownRank;
    private UIText _challengerName;
    private UIText _challengerGuild;
    private Image _challengerGuildIcon;
    private UIText _rivalerName;
    private UIText _rivalerGuild;
    private Image _rivalerGuildIcon;
    private Image _leftHeroImage;
    private Image _rightHeroImage;
    private PvpLadderCombatFinishResult _pvpLadderCombatFinishResult;

    /// <summary>
    /// This is the type of the chapter that the fought site belongs to, set by ShowReport. The end,
    /// retry, next-site and tips handlers branch on it, and types 1, 2, 6, 7 and 10 are handled.
    /// </summary>
    private int _chapterType;

    private Button _repeatButton;
    private Button _shareButton;
    private Button _endButton;
    private Button _againButton;
    private Button _starButton1;
    private Button _starButton2;
    private Button _starButton3;
    /// <summary>
    /// This field is cast from button slot 7, and the slot must hold a UIButton because as gives
    /// null otherwise. AddListener routes it to the same retry handler as the again button.
    /// </summary>
    private UIButton _tryThreeStarButton;
    private Button _showTipsButton;

    private UIText _gotText;
    private UIText _noLootText;
    private UIText _currencyText;
    private UIText _endButtonText;
    private UIText _againButtonText;
    private UIText _tryThreeStarButtonText;
    private UIText _showTipsText;

    //fail new component
    private UIText _defeatedText;
    private UIText _youWinText;
    private UIText _defaultLeftText;
    private UIText _defaultRightText;
    private Image defeatedLeftImg;
    private Image defeatedRightImg;
    /// <summary>
    /// These are the top banners. A report turns on one of them: defeat, one to three stars, or
    /// plain victory.
    /// </summary>
    private GameObject _defeatedTopArea;
    private GameObject _oneStarTopArea;
    private GameObject _twoStarTopArea;
    private GameObject _threeStarTopArea;
    private GameObject _victoryTopArea;

    /// <summary>
    /// _gainCard is the template cloned for every reward card. _gotList is the parent of the
    /// clones, and its width sets the row layout.
    /// </summary>
    private GameObject _gainCard;
    private GameObject _defeatedInfo;
    private GameObject _gotList;
    private GameObject _arenaReport;

    /// <summary>
    /// Holds the reward card clones made by OnShowLootItem. OnEnter and OnExit destroy them, so
    /// cards from one report do not carry into the next.
    /// </summary>
    private List<GameObject> _lootItemList;

    /// <summary>
    /// The result is cleared in OnEnter and set again in AddEffectToView, so the handlers can read
    /// it only after a report was shown.
    /// </summary>
    public CombatResultVO CombatResult { get; set; }

    public MineCombatStartData mineCombatStartData { get; set; }

    public ReplayCombatVO replayCombatVO { get; set; }

    public ArenaChallengeResult ArenaResult { get; set; }

    private object _data;


    /// <summary>
    /// InitComponent must run before the localized labels are assigned, because it is what fills
    /// the text fields.
    /// </summary>
    public override void Init()
    {
        base.Init();

        // Shown as a full-screen modal on the front UI canvas.
        viewParams.viewType = ViewType.MODAL_DIALOG_FULL;
        viewParams.viewContainerType = ViewContainerType.FRONTUICANVAS;

        InitComponent();
        _endButtonText.text = APIGame.LOC_TEXT("BUTTON_023");
        _tryThreeStarButtonText.text = APIGame.LOC_TEXT("BUTTON_034");

        _youWinText.text = APIGame.LOC_TEXT("COMBAT_REPORT_VIEW_001");
        _defeatedText.text = APIGame.LOC_TEXT("COMBAT_REPORT_VIEW_002");
        _defaultLeftText.text = APIGame.LOC_TEXT("COMBAT_REPORT_VIEW_003");
        _defaultRightText.text = APIGame.LOC_TEXT("COMBAT_REPORT_VIEW_004");
    }

    /// <summary>
    /// This is the width of one slot in the reward row. The 57 added in OnShowLootItem is half of
    /// it.
    /// </summary>
    private const float CARD_WIDTH = 114;
    private const float CARD_HEIGHT = 132;
    /// <summary>
    /// Every reward card sits at this y anchor.
    /// </summary>
    private const float OFFSET_Y = -30;
    private Vector2 NORMAL_CURRENCY_TEXT_POSITION = new Vector2(0, -84);
    private Vector2 UPPER_CURRENCY_TEXT_POSITION = new Vector2(0, -16);

    /// <summary>
    /// Binds only the buttons whose action never changes. The again button is bound later by
    /// ShowAgainButton and the report methods, because its action depends on the result.
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_endButton).onClick = OnEndButtonClick;
        // All three star buttons open the same star explanation in the combat module.
        UIEventTrigger.Get(_starButton1).onClick = OnStartButtonClick;
        UIEventTrigger.Get(_starButton2).onClick = OnStartButtonClick;
        UIEventTrigger.Get(_starButton3).onClick = OnStartButtonClick;
        UIEventTrigger.Get(_tryThreeStarButton).onClick = OnBattleAgainButtonClick;
        UIEventTrigger.Get(_showTipsButton).onClick = OnClickShowTips;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_endButton).onClick = null;
        UIEventTrigger.Get(_againButton).onClick = null;
        UIEventTrigger.Get(_starButton1).onClick = null;
        UIEventTrigger.Get(_starButton2).onClick = null;
        UIEventTrigger.Get(_starButton3).onClick = null;
        UIEventTrigger.Get(_repeatButton).onClick = null;
        UIEventTrigger.Get(_tryThreeStarButton).onClick = null;
        UIEventTrigger.Get(_showTipsButton).onClick = null;
        UIEventTrigger.Get(_shareButton).onClick = null;
    }

    /// <summary>
    /// Resets the dialog to a blank state before AddEffectToView fills it. Every registered widget
    /// is hidden, only the four result texts and the end button come back, the previous results are
    /// dropped and old reward cards are destroyed.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        HideAllChildren();

        _youWinText.gameObject.SetActive(true);
        _defeatedText.gameObject.SetActive(true);

        _defaultLeftText.gameObject.SetActive(true);
        _defaultRightText.gameObject.SetActive(true);

        CombatResult = null;
        //pvp
        ArenaResult = null;
        ShowEndButton(true);

        // Lowers the background music to 0.2 while the report is shown.
        APIGame.audioManager.SetBGMVolume(0.2f, false);
        // Does the same clean-up as ClearLootItemList, guarded for a list that was never created
        // or is already empty.
        if(_lootItemList != null)
        {
            if(_lootItemList.Count > 0)
            {
                foreach(var item in _lootItemList)
                {
                    item.gameObject.SetActive(false);
                    GameObject.Destroy(item);
                }
                _lootItemList.Clear();
            }
        }
    }

    /// <summary>
    /// Only a CombatResultVO as data produces a report. Any other data leaves the blank state from
    /// OnEnter.
    /// </summary>
    public override void AddEffectToView()
    {
        base.AddEffectToView();
        if (data is CombatResultVO)
        {
            this.CombatResult = data as CombatResultVO;
            // Reset so that a site from an earlier report is not reused. It and
            // _nextStoryActorSite are resolved only for chapter type 1, which needs them for the
            // end and next-site buttons.
            _currentSite = null;
            if(this.CombatResult.site.GetBelongChapter().type == 1)
            {
                _currentSite = DataHelper.GetSite(this.CombatResult.site.id);
                ActorSite actorSite = GameData.actor.GetActorSite(_currentSite.id);
                // Looks one site ahead of the fought site. A null result hides the again button in
                // ShowReportWithBigSite and makes OnBattleNextSite stop at the story view.
                _nextStoryActorSite = APIGame.viewModelManager.storyViewModel.NavigateActorSite(actorSite, 1);
            }
            ShowReport();
        }
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _data = data;
    }

    /// <summary>
    /// Removes the PVP result effects if present and destroys the reward cards.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        ClearEffect();
        ClearLootItemList();
    }

    /// <summary>
    /// Other code learns that the report has closed through this event, which is sent after the
    /// base close.
    /// </summary>
    public override void Close(GameObject go = null)
    {
        base.Close(go);
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_REPORT_VIEW_CLOSED, null);
    }

    /// <summary>
    /// The back key acts as the end button: it ends the combat and navigates by chapter type.
    /// </summary>
    public override void OnBackKeyHandler()
    {
        OnEndButtonClick(null);
    }

    /// <summary>
    /// Deactivates every widget registered in this view's UIComponents, so each report starts empty
    /// and turns on only what it needs.
    /// </summary>
    private void HideAllChildren()
    {
        foreach (var button in uiComponents.buttons)
            button.gameObject.SetActive(false);

        foreach (var text in uiComponents.texts)
            text.gameObject.SetActive(false);

        foreach (var img in uiComponents.images)
            img.gameObject.SetActive(false);

        foreach (var toggle in uiComponents.toggles)
            toggle.gameObject.SetActive(false);

        foreach (var slider in uiComponents.sliders)
            slider.gameObject.SetActive(false);

        foreach (var input in uiComponents.inputs)
            input.gameObject.SetActive(false);

        foreach (var scroll in uiComponents.scrollRects)
            scroll.gameObject.SetActive(false);

        foreach (var obj in uiComponents.objs)
            obj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps prefab slots to fields by position. Buttons 0 to 8, texts 0 to 10, images 0 and 1 and
    /// objs 0 to 8 must keep this order in the prefab's UIComponents, or widgets get the wrong
    /// roles.
    /// </summary>
    private void InitComponent()
    {
        _repeatButton = uiComponents.buttons[0];
        _shareButton = uiComponents.buttons[1];
        _endButton = uiComponents.buttons[2];
        _againButton = uiComponents.buttons[3];
        _starButton1 = uiComponents.buttons[4];
        _starButton2 = uiComponents.buttons[5];
        _starButton3 = uiComponents.buttons[6];
        _tryThreeStarButton = uiComponents.buttons[7] as UIButton;

        _showTipsButton = uiComponents.buttons[8];

        _gotText = uiComponents.texts[0] as UIText;
        _gotText.text = APIGame.LOC_TEXT("RAID_TEXT_02");
        _noLootText = uiComponents.texts[1] as UIText;
        _currencyText = uiComponents.texts[2] as UIText;
        _endButtonText = uiComponents.texts[3] as UIText;
        _againButtonText = uiComponents.texts[4] as UIText;
        _tryThreeStarButtonText = uiComponents.texts[5] as UIText;
        _showTipsText = uiComponents.texts[6] as UIText;
        _showTipsText.text = APIGame.LOC_TEXT("COMBAT_RESULT_010");

        _defeatedText = uiComponents.texts[7] as UIText;
        _youWinText = uiComponents.texts[8] as UIText;

        _defaultLeftText = uiComponents.texts[9] as UIText;
        _defaultRightText = uiComponents.texts[10] as UIText;
       

        defeatedLeftImg = uiComponents.images[0];
        defeatedRightImg = uiComponents.images[1];
       

        _defeatedTopArea = uiComponents.objs[0];
        _oneStarTopArea = uiComponents.objs[1];
        _twoStarTopArea = uiComponents.objs[2];
        _threeStarTopArea = uiComponents.objs[3];
        _victoryTopArea = uiComponents.objs[4];

        _gainCard = uiComponents.objs[5];
        _defeatedInfo = uiComponents.objs[6];
        _gotList = uiComponents.objs[7];

        InitPVPComponent();
    }
    /// <summary>
    /// Reads the arena report object from objs slot 8 and its nested UIComponents. Each call
    /// attaches new PlayerHeadCard components to the head objects, and Initialize runs on both only
    /// after their widgets are taken.
    /// </summary>
    private void InitPVPComponent()
    {
        _arenaReport = uiComponents.objs[8];
        _pvpeffectPos = _arenaReport.GetComponent<UIComponents>().objs[0];
        _playerHeadUp = _arenaReport.GetComponent<UIComponents>().objs[1].AddComponent<PlayerHeadCard>();
        _playerHeadDown = _arenaReport.GetComponent<UIComponents>().objs[2].AddComponent<PlayerHeadCard>();
        _playerUpRank = _playerHeadUp.GetComponent<UIComponents>().texts[1] as IconText;
        _playerDownRank = _playerHeadDown.GetComponent<UIComponents>().texts[1] as IconText;
        _challengerName = _playerHeadUp.GetComponent<UIComponents>().texts[2] as UIText;
        _challengerGuild = _playerHeadUp.GetComponent<UIComponents>().texts[3] as UIText;
        _challengerGuildIcon = _playerHeadUp.GetComponent<UIComponents>().images[3];
        _rivalerName = _playerHeadDown.GetComponent<UIComponents>().texts[2] as UIText;
        _rivalerGuild = _playerHeadDown.GetComponent<UIComponents>().texts[3] as UIText;
        _rivalerGuildIcon = _playerHeadDown.GetComponent<UIComponents>().images[3];
        _leftHeroImage = _arenaReport.GetComponent<UIComponents>().images[0];
        _rightHeroImage = _arenaReport.GetComponent<UIComponents>().images[1];
        _playerHeadUp.Initialize();
        _playerHeadDown.Initialize();
    }

    /// <summary>
    /// Destroys each PVP effect only if effectDic holds it, so this can run when no PVP report was
    /// shown.
    /// </summary>
    private void ClearEffect()
    {
        if (effectDic.ContainsKey("ui_combat_report_pvp_victory"))
        {
            DestroyUIEffect("ui_combat_report_pvp_victory");
        }

        if (effectDic.ContainsKey("ui_combat_report_pvp_defeated"))
        {
            DestroyUIEffect("ui_combat_report_pvp_defeated");
        }
    }

    private void ClearLootItemList()
    {
        if(_lootItemList != null)
        {
            foreach(var item in _lootItemList)
            {
                item.gameObject.SetActive(false);
                GameObject.Destroy(item);
            }
            _lootItemList.Clear();
        }
    }

    /// <summary>
    /// These helpers toggle a button together with its label, because HideAllChildren hides the two
    /// separately.
    /// </summary>
    private void ShowEndButton(bool isVisible)
    {
        _endButton.gameObject.SetActive(isVisible);
        _endButtonText.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// Every call rebinds the click to OnBattleAgainButtonClick, whether it shows or hides the
    /// button. Any other handler must therefore be assigned after the last call, as the report
    /// methods do.
    /// </summary>
    private void ShowAgainButton(bool isVisible)
    {
        _againButton.gameObject.SetActive(isVisible);
        UIEventTrigger.Get(_againButton).onClick = OnBattleAgainButtonClick;
        _againButtonText.gameObject.SetActive(isVisible);
    }

    private void ShowTryThreeButton(bool isVisible)
    {
        _tryThreeStarButton.gameObject.SetActive(isVisible);
        _tryThreeStarButtonText.gameObject.SetActive(isVisible);
    }

    private void ShowTipsButton(bool isVisible)
    {
        _showTipsButton.gameObject.SetActive(isVisible);
        _showTipsText.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// Returns true when any acquisition has targetType 4, the type that OnShowLootItem renders as
    /// a currency card. Returns false when the result has no changes or no acquisitions.
    /// </summary>
    private bool IsAwardCurrency()
    {
        if(this.CombatResult.changes != null && this.CombatResult.changes.acquisitions != null)
        {
            foreach(var acquisition in this.CombatResult.changes.acquisitions)
            {
                if(acquisition.targetType == 4)
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns true for every result, so ShowGotHeroList gates on the acquisitions alone.
    /// </summary>
    private bool IsAwardHero()
    {
        return true;
    }

    /// <summary>
    /// Counts the targetType 1 acquisitions and adds one. For example, two hero acquisitions and
    /// one currency give 3. OnShowLootItem uses this count to centre the card row.
    /// </summary>
    private int AwardHeroNum()
    {
        int res = 1;
        if (this.CombatResult.changes != null && this.CombatResult.changes.acquisitions != null)
        {
            foreach (var acquisition in this.CombatResult.changes.acquisitions)
            {
                if (acquisition.targetType == 1)
                {
                    res++;
                }
            }
        }
        return res;
    }

    private void SetNoLootText(string text)
    {
        _noLootText.text = text;
    }

    /// <summary>
    /// When acquisitions exist, this starts the card coroutine and shows the got label; otherwise
    /// it shows the no-loot label. When _showGuideWeak is set, the guide checks run either way:
    /// directly here, or at the end of the coroutine.
    /// </summary>
    private void ShowGotHeroList(ActorChanges changes,bool _showGuideWeak)
    {
        if(changes != null && changes.acquisitions != null && IsAwardHero())
        {
            CheckFirstWinSite();
            // The coroutine runs on the APIGame instance rather than on this view.
            APIGame.Instance().StartCoroutine(OnShowLootItem(changes.acquisitions, _showGuideWeak));
            _gotText.gameObject.SetActive(true);
            _noLootText.gameObject.SetActive(false);
        }
        else
        {
            _gotText.gameObject.SetActive(false);
            _noLootText.gameObject.SetActive(true);
            if(_showGuideWeak) {
                CheckGuideWeak();
            }
        }
    }

    /// <summary>
    /// Applies to site 10115 only. If the account was created less than 24 hours (86,400,000 ms)
    /// ago by server time, it sets canGetBonusEnterPvpIn24Hours and refreshes the actor status.
    /// </summary>
    private void CheckFirstWinSite() {
        if (this.CombatResult.site.id == 10115) {
            long createTime = GameData.actor.createTime;
            if (TimeUtil.ServerMilliseconds - createTime < TimeSpan.FromHours(24).TotalMilliseconds) {
                GameData.actor.actorStatus.canGetBonusEnterPvpIn24Hours = true;
                GameData.actor.actorStatus.Refresh();
            }
        }
    }

    //show all the loot item one by one
    private IEnumerator OnShowLootItem(List<Acquisition> acquisitions,bool _showGuideWeak)
    {
        // Adds one card for each hero (targetType 1) or currency (targetType 4) acquisition, 0.3 s
        // apart, and skips other types without giving them a slot. Before any card appears, site
        // 10212 with a guide score URL configured sends GuideScore_show to LoginModule.
        if (_currentSite != null && _currentSite.id == 10212 && this.CombatResult.changes.acquisitions != null && !String.IsNullOrEmpty(GameConfig.Channel.guideScoreWebUrl))
        {
            APIGame.moduleManager.DispaterEventToModule("LoginModule", "GuideScore_show");
        }

        int cardNum = AwardHeroNum();
        // Computes the x of the first slot by centring cardNum slots in the list width and adding
        // 57. For a list 600 wide and cardNum 3: (600 - 342) / 2 + 57 = 186, so the cards land at
        // 186, 300 and 414.
        float startX = ((_gotList.GetComponent<RectTransform>().rect.width - CARD_WIDTH * cardNum) / 2) + 57;
        int index = 0;
        if (_lootItemList == null)
        {
            _lootItemList = new List<GameObject>();
        }

        // Clears the references only; OnEnter and OnExit destroy the objects.
        _lootItemList.Clear();

        foreach (Acquisition acquisition in acquisitions)
        {   //提示新英雄的通用弹窗
            if (acquisition.targetType == 1)
            {
                yield return new WaitForSeconds(0.3f);
                // Each card is a clone of _gainCard parented to the list. Tracking it in
                // _lootItemList lets OnEnter and OnExit destroy it.
                GameObject lootItem = GameObject.Instantiate(_gainCard, _gotList.transform);
                _lootItemList.Add(lootItem);
                AwardHeroCard awardHero = lootItem.AddComponent<AwardHeroCard>();
                awardHero.Initialize();

                awardHero.amountText.text = "x" + acquisition.amount.ToString();
                StaticalCardVO cardVo = StaticalCardVO.Initialize(acquisition);
                awardHero.UpdatePrafab(cardVo);

                // The closure captures this card's cardVo, so each card's tip shows its own name.
                UIEventTrigger.Get(awardHero).onClick = (go) =>
                {
                    var data = new TipsManager.TipsData();
                    data.trigger = go;
                    data.direction = TipsDirection.VERTICAL;
                    data.data = cardVo.name;
                    APIGame.tipsManager.ShowTips<TipsClickView>(data);
                };
                awardHero.amountText.StyleType = UITextStyleType.IconHeroSmall;
                awardHero.amountText.gameObject.SetActive(true);
                var rectTF = lootItem.GetComponent<RectTransform>();
                // Each card starts at x 1125 and slides to its slot with a 0.3 s DOTween tween,
                // once any summon view has closed.
                rectTF.anchoredPosition = new Vector2(1500 - 375, OFFSET_Y);
                lootItem.SetActive(true);

                // For a hero that GameUtil reports as new, this shows SummonHeroView and pauses
                // the loop until eventClose fires on the APIGame object. The once-listener is
                // added before the view opens, so its close cannot be missed.
                if (GameUtil.CheckHeroIsNew(acquisition.targetId, acquisition.amount))
                {
                    bool canContinue = false;
                    SuperFunction.SuperFunctionCallBack0 dele0 = (_index) =>
                    {
                        canContinue = true;
                    };
                    SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject, "eventClose", dele0);
                    Func<bool> dele = () =>
                    {
                        return canContinue;
                    };
                    APIGame.viewManager.ShowView<SummonHeroView>(cardVo);
                    yield return new WaitUntil(dele);
                }
                // index advances for heroes and currencies alike, so both kinds share one row of
                // slots.
                ShortcutExtensions46.DOAnchorPosX(rectTF, startX + index * CARD_WIDTH, 0.3f);
                index++;
            }
            else if (acquisition.targetType == 4)
            {
                yield return new WaitForSeconds(0.3f);
                GameObject lootItem = GameObject.Instantiate(_gainCard, _gotList.transform);
                _lootItemList.Add(lootItem);
                AwardHeroCard awardHero = lootItem.AddComponent<AwardHeroCard>();
                awardHero.Initialize();

                // Currency cards are filled through the clone's own UIComponents: text 0 holds the
                // amount, image 0 the icon and image 1 the border.
                var numberText = lootItem.GetComponent<UIComponents>().texts[0] as UIText;      
                var headImage = lootItem.GetComponent<UIComponents>().images[0];
                var frameImage = lootItem.GetComponent<UIComponents>().images[1];
                Resource resource = Acquisition.GetResource(acquisition.targetType, acquisition.targetId, acquisition.targetCode, 0);
                UIUtils.SetSprite(headImage, resource.icon);
                UIUtils.SetSprite(frameImage, Acquisition.GetBorder(acquisition.targetType, acquisition.targetId));
                // targetId 91 and 92 get their own text styles; other ids keep the prefab style.
                if(acquisition.targetId == 91)
                {
                    numberText.StyleType = UITextStyleType.Item50Gold;
                }
                else if(acquisition.targetId == 92)
                {
                    numberText.StyleType = UITextStyleType.Item50Diamond;
                }
                numberText.text = "+" + acquisition.amount.ToString();
                awardHero.amountText.gameObject.SetActive(true);

                // Captures this acquisition, so the tip shows its targetName.
                UIEventTrigger.Get(awardHero).onClick = (go) =>
                {
                    var data = new TipsManager.TipsData();
                    data.trigger = go;
                    data.direction = TipsDirection.VERTICAL;
                    data.data = acquisition.targetName;
                    APIGame.tipsManager.ShowTips<TipsClickView>(data);
                };
                var rectTF = lootItem.GetComponent<RectTransform>();
                rectTF.anchoredPosition = new Vector2(1500 - 375, OFFSET_Y);
                lootItem.SetActive(true);
                ShortcutExtensions46.DOAnchorPosX(rectTF, startX + index * CARD_WIDTH, 0.3f);
                index++;

            }
        }

        // The guide checks and CheckGuide run only after every card, and any summon view, is done.
        if (_showGuideWeak)
        {
            CheckGuideWeak();
        }
        CheckGuide();
    }

    private void ShowAwardCurrency(ActorChanges changes)
    {
        if(changes != null && changes.acquisitions != null)
        {
            foreach(var acquisition in changes.acquisitions)
            {
                if(acquisition.targetType == 4)
                {
                    if(IsAwardHero())
                    {
                        _currencyText.rectTransform.anchoredPosition = NORMAL_CURRENCY_TEXT_POSITION;
                    }
                    else
                    {
                        _currencyText.rectTransform.anchoredPosition = UPPER_CURRENCY_TEXT_POSITION;
                    }

                    _currencyText.gameObject.SetActive(true);
                    _currencyText.StyleType = UITextStyleType.Item50;
                    _currencyText.text = APIGame.LOC_TEXT("COMBAT_RESULT_005", acquisition.resource.tinyIcon, acquisition.amount);
                }
            }
        }
    }

    /// <summary>
    /// Shows the top area, star button and sound for 1, 2 or 3 stars; any other value shows none of
    /// them. The try-three-star button stays visible unless this result has 3 stars or the player's
    /// record for the site already has three-star status.
    /// </summary>
    private void ShowAwardStar()
    {
        int star = this.CombatResult.star;
        ShowTryThreeButton(true);

        if(star == 1)
        {
            _oneStarTopArea.gameObject.SetActive(true);
            _starButton1.gameObject.SetActive(true);
            APIGame.audioManager.PlaySoundFx("one_star", "one_star",false, 0);
        }
        else if(star == 2)
        {
            _twoStarTopArea.gameObject.SetActive(true);
            _starButton2.gameObject.SetActive(true);
            APIGame.audioManager.PlaySoundFx("two_star", "two_star", false, 0);
        }
        else if(star == 3)
        {
            ShowTryThreeButton(false);
            _threeStarTopArea.gameObject.SetActive(true);
            _starButton3.gameObject.SetActive(true);
            APIGame.audioManager.PlaySoundFx("three_star", "three_star", false, 0);
        }

        // This checks stored progress rather than this result, so a two-star replay of a site
        // already passed with three stars also hides the button.
        ActorSite actorSite = GameData.actor.GetActorSite(this.CombatResult.site.id);
        if(actorSite != null && actorSite.status == GameConstant.SITE_STATUS_PASS_THREE_STAR)
        {
            ShowTryThreeButton(false);
        }
    }

    /// <summary>
    /// Ends the combat, hides the combat module and its report, then pops views back to the screen
    /// for the chapter type. Types not listed only hide the combat.
    /// </summary>
    private void OnEndButtonClick(GameObject obj)
    {

        CombatLogic.GetInstance().EndCombat();
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_hide");
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_Report_hide");

        if (_chapterType == 2 || _chapterType == 7)
        {
            APIGame.viewManager.PopViewUntil<TrainingGroundsView>();
        }
        else if(_chapterType == 10)
        {
            APIGame.viewManager.PopViewUntil<MainCityView>();
        }
        else if(_chapterType == 1)
        {
            // Relies on _currentSite, which AddEffectToView resolves only for chapter type 1.
            int chapterId = _currentSite.chapterId;
            APIGame.moduleManager.DispaterEventToModule("StoryModule", "StoryModule_show", chapterId);
            APIGame.viewManager.PopViewUntil<StoryView>();
        }
        else if(_chapterType == 6)
        {
            APIGame.viewManager.PopViewUntil<TowerLevelView>();
            // Only a win (star above 0) clears the trial formation, after the pop to the tower
            // view.
            if(CombatResult.star > 0)
            {
                APIGame.viewManager.GetView<FormationView>().ClearTrialFormation();
            }
        }
    }

    /// <summary>
    /// Ends the combat, then runs the retry coroutine on the APIGame instance with the hint flag
    /// off.
    /// </summary>
    private void OnBattleAgainButtonClick(GameObject obj)
    {
        CombatLogic.GetInstance().EndCombat();
        APIGame.Instance().StartCoroutine(this.BattleAgainButton(false));
    }

    /// <summary>
    /// Retries by chapter type. Types 2 and 7 start the same site at once and pass _showHint to
    /// StartCombat. Type 1 and all other types wait 0.5 s, hide the combat module and pop back to
    /// FormationView so the player can start again. Analytics are sent after the navigation.
    /// </summary>
    private IEnumerator BattleAgainButton(bool _showHint)
    {
        if (_chapterType == 2 || _chapterType == 7)
        {
            APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_hide");
            APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_Report_hide");

            GameUtil.StartCombat(this.CombatResult.site.id, null, null, _showHint);

        }
        else if(_chapterType == 1)
        {
            yield return new WaitForSeconds(0.5f);
            APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_hide");
            APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_Report_hide");

            int chapterId =  _currentSite.chapterId;
            APIGame.moduleManager.DispaterEventToModule("StoryModule", "StoryModule_show", chapterId);

            APIGame.viewManager.PopViewUntil<FormationView>();
            // The event name follows the result: failretry after a loss and try3stars after a win.
            if(this.CombatResult.star <= 0)
            {
                //ddna
                APIGame.ddnaManager.SendUserAction("adventure", "failretry", this.CombatResult.site.id.ToString());
            }
            else
            {
                //đánh lại lấy 3 sao
                APIGame.ddnaManager.SendUserAction("adventure", "try3stars", this.CombatResult.site.id.ToString());
            }
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_hide");
            APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_Report_hide");
            APIGame.viewManager.PopViewUntil<FormationView>();
        }

        // Runs after either branch. A trial retry is logged as trial complete with the chapter id,
        // not the site id.
        if(_chapterType == 6)
        {
            APIGame.ddnaManager.SendUserAction("trial", "complete", CombatResult.site.GetBelongChapter().id.ToString());
        }
        else if(_chapterType == 7 || _chapterType == 2)
        {
            APIGame.ddnaManager.SendUserAction("training", "failretry", this.CombatResult.site.id.ToString());
        }
    }

    private void OnStartButtonClick(GameObject obj)
    {
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_StarElucidation_show");
    }

    private Site _currentSite;
    private ActorSite _nextStoryActorSite;
    /// <summary>
    /// This handler is bound on wins. For types 2 and 7 it starts the next site when the player's
    /// record for it has a status other than -1, and otherwise opens the hero quest for it; it does
    /// nothing if there is no next site or record. For type 1 it returns to the story view and, if
    /// a next story site was found, opens its chapter and site info.
    /// </summary>
    private void OnBattleNextSite(GameObject obj)
    {
        CombatLogic.GetInstance().EndCombat();
        if(_chapterType == 2 || _chapterType == 7)
        {
            APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_hide");
            APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_Report_hide");
            Site nextSite = this.CombatResult.site.GetNext();
            if(nextSite != null)
            {
                ActorSite actorSiteCur = GameData.actor.GetActorSite(this.CombatResult.site.id);
                ActorSite actorSite = actorSiteCur.GetNext();
                if(actorSite != null)
                {
                    if(actorSite.status != -1)
                    {
                        GameUtil.StartCombat(nextSite.id);
                    }
                    else
                    {
                        APIGame.moduleManager.DispaterEventToModule("TrainingGroundsModule", "TrainingGroundsHeroQuest_show", actorSite);
                    }
                }
            }

        }
        else if(_chapterType == 1)
        {
            APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_hide");
            APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_Report_hide");
            APIGame.viewManager.PopViewUntil<StoryView>();
            // The pop to StoryView comes first, so with no next site the player lands on the story
            // screen.
            if(_nextStoryActorSite == null)
            {
                return;
            }
            int chapterId = _nextStoryActorSite.site.chapterId;
            APIGame.moduleManager.DispaterEventToModule("StoryModule", "StoryModule_show", chapterId);
            APIGame.moduleManager.DispaterEventToModule("StoryModule", "StorySiteInfoModule_show", _nextStoryActorSite.siteId);
            APIGame.viewManager.PopViewUntil<StorySiteInfoView>();
        }
    }

    /// <summary>
    /// Does the same retry as the again button but with the hint flag on, which only the branch for
    /// types 2 and 7 passes to StartCombat.
    /// </summary>
    private void OnClickShowTips(GameObject obj)
    {
        CombatLogic.GetInstance().EndCombat();

        APIGame.Instance().StartCoroutine(this.BattleAgainButton(true));

        if (_chapterType == 7 || _chapterType == 2)
        {
            APIGame.ddnaManager.SendUserAction("training", "failtip", this.CombatResult.site.id.ToString());
        }
    }


    /// <summary>
    /// Stores the chapter type for the handlers and picks the layout. Types other than 1, 2, 6, 7
    /// and 10 show nothing past OnEnter's defaults.
    /// </summary>
    private void ShowReport()
    {
        _chapterType = this.CombatResult.site.GetBelongChapter().type;
        switch (_chapterType)
        {
            case 1:
                ShowReportWithBigSite();
                break;
            case 2:
            case 7:
            case 10:
                ShowReportWithHeroSite();
                break;
            case 6:
                ShowTrialReport();
                break;
        }
    }

    /// <summary>
    /// Lays out chapter type 1. A loss shows the defeat panel and a retry button; a win shows stars
    /// and loot and turns the again button into a next-site button.
    /// </summary>
    private void ShowReportWithBigSite()
    {
        ShowAgainButton(true);
        ShowTryThreeButton(true);
        
        // With no next story site there is no next button, but a loss shows the button again below
        // as a retry.
        if(_nextStoryActorSite == null)
        {
            ShowAgainButton(false);
        }
        if(this.CombatResult.star <= 0)
        {
            SetDefeatedImgAndText("adventure");
            _againButtonText.text = APIGame.LOC_TEXT("COMBAT_RESULT_006");
            ShowTryThreeButton(false);
            ShowAgainButton(true);
            APIGame.audioManager.PlaySoundFx("battle_fail", "battle_fail",false,0);

            APIGame.ddnaManager.SendUserAction("adventure", "fail", this.CombatResult.site.id.ToString());
        }
        else
        {
            ShowAwardStar();
            _gotList.gameObject.SetActive(true);
            //Hiện thị Loot item
            SetNoLootText(APIGame.LOC_TEXT("COMBAT_RESULT_002"));
            ShowGotHeroList(this.CombatResult.changes,true);
            _againButtonText.text = APIGame.LOC_TEXT("COMBAT_RESULT_008");
            // Must come after ShowAgainButton(true) above, which had bound the retry handler.
            UIEventTrigger.Get(_againButton).onClick = OnBattleNextSite;

            APIGame.audioManager.PlaySoundFx("battle_win", "battle_win", false, 0);

            APIGame.ddnaManager.SendUserAction("adventure", "complete", this.CombatResult.site.id.ToString(), this.CombatResult.star.ToString());
            FBAnalytics.LogMisssionEvent(CombatResult.site.id, CombatResult.star);
        }
    }

    /// <summary>
    /// Shows the defeat area with two different random tips for the key. The list is copied so the
    /// removal leaves DataHelper's list untouched, and the first tip is removed so the second draw
    /// cannot repeat it. The key needs at least two tips. Random.Range excludes its upper bound, so
    /// 3 tips give an index of 0 to 2 and then 0 to 1.
    /// </summary>
    private void SetDefeatedImgAndText(string _key)
    {
        _defeatedTopArea.gameObject.SetActive(true);
        _defeatedInfo.gameObject.SetActive(true);

        defeatedLeftImg.gameObject.SetActive(true);
        defeatedRightImg.gameObject.SetActive(true);

        var tips_values = DataHelper.GetDefeatedTip(_key);
        tips_values = new List<DefeatedTip>(tips_values);
        int index = UnityEngine.Random.Range(0, tips_values.Count);
        var tip = tips_values[index];
        tips_values.RemoveAt(index);
        index = UnityEngine.Random.Range(0, tips_values.Count);
        var tip1 = tips_values[index];

        _defaultLeftText.text = tip.text;
        _defaultRightText.text = tip1.text;

        UIUtils.SetSprite(defeatedLeftImg, DataHelper.GetResource(tip.resourceCode).image);
        UIUtils.SetSprite(defeatedRightImg, DataHelper.GetResource(tip1.resourceCode).image);
    }

    /// <summary>
    /// Runs independent checks, so one result can fire several guide events. Sites 10107 and 10115
    /// log finish events. Ids from 10102 send guide event 2 when there is no check-in record or its
    /// value is 0. Chapter 101 sends event 4 once chest 1 of actor chapter (1, 1) is open. Ids from
    /// 10105 send finish event 1.
    /// </summary>
    private void CheckGuideWeak()
    {
        if(CombatResult.site.id == 10107)
        {
            AnalyticsUtils.LogEvent("finish10107");
            FBAnalytics.LogFinishSiteEvent("finish10107");
        }
        else if(CombatResult.site.id == 10115)
        {
            AnalyticsUtils.LogEvent("finish10115");
            FBAnalytics.LogFinishSiteEvent("finish10115");
        }

        if(CombatResult.site.id >= 10102)
        {
            if(GameData.actor.checkInRecord == null || GameData.actor.checkInRecord.value == 0)
            {
                superFunction.SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakEventName", 2);
            }
        }

        if(CombatResult.site.chapterId == 101)
        {
            ActorChapter actorChapter = GameData.actor.GetActorChapter(1, 1);
            if(actorChapter.GetChestIsOpen(1))
            {
                SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakEventName", 4);
            }
        }

        if(CombatResult.site.id >= 10105)
        {
            SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakFinishEventName", 1);
        }
    }

    /// <summary>
    /// Opens GotoGuildView with the site's unlockFunction when the site has one. It is called only
    /// at the end of the loot coroutine.
    /// </summary>
    private void CheckGuide()
    {
        if(!String.IsNullOrEmpty(CombatResult.site.unlockFunction))
        {
            APIGame.viewManager.ShowView<GotoGuildView>(CombatResult.site.unlockFunction);
        }
    }

    /// <summary>
    /// Lays out chapter type 6. A loss shows the defeat panel with trial tips and a retry button; a
    /// win shows only the victory area and its sound, with no stars or loot. Analytics use the
    /// chapter id.
    /// </summary>
    private void ShowTrialReport()
    {
        _chapterType = 6;
        if(this.CombatResult.star <= 0)
        {
            SetDefeatedImgAndText("trial");
            _againButtonText.text = APIGame.LOC_TEXT("COMBAT_RESULT_006");
            ShowTryThreeButton(false);
            ShowAgainButton(true);
            APIGame.audioManager.PlaySoundFx("battle_fail", "battle_fail",false,0);

            APIGame.ddnaManager.SendUserAction("trial", "fail", CombatResult.site.GetBelongChapter().id.ToString());
        }
        else
        {
            _victoryTopArea.gameObject.SetActive(true);
            APIGame.audioManager.PlaySoundFx("battle_win", "battle_win",false,0);

            APIGame.ddnaManager.SendUserAction("trial", "complete", CombatResult.site.GetBelongChapter().id.ToString());
        }
    }


    /// <summary>
    /// Lays out chapter types 2, 7 and 10. Type 10 never shows the again button, and on a loss type
    /// 7 also shows the tips button.
    /// </summary>
    private void ShowReportWithHeroSite()
    {
        if (_chapterType != 10)
        {
            ShowAgainButton(true);
        }
        
        // The next record is looked up first. On a win, its absence turns the next button back
        // into a hidden retry.
        ActorSite actorSite = GameData.actor.GetActorSite(this.CombatResult.site.id);
        ActorSite actorSiteNext = null;
        if (actorSite != null)
        {
            actorSiteNext = actorSite.GetNext();
        }
        if (this.CombatResult.star <= 0)
        {
            SetDefeatedImgAndText("challenge");
            _againButtonText.text = APIGame.LOC_TEXT("COMBAT_RESULT_006");
            UIEventTrigger.Get(_againButton).onClick = OnBattleAgainButtonClick;
            APIGame.audioManager.PlaySoundFx("battle_fail", "battle_fail",false,0);
            if(_chapterType == 7)
            {
                ShowTipsButton(true);
                // Records that the tip was offered for this actor and site. The key is the prefix
                // followed by the actor id and the site id, so actor 5 and site 20101 give
                // TIPS_REMINDER_RECORD520101.
                PlayerPrefs.SetString("TIPS_REMINDER_RECORD" + GameData.actorId + this.CombatResult.site.id, "1");
            }

            if(_chapterType == 7 || _chapterType == 2)
            {
                APIGame.ddnaManager.SendUserAction("training", "fail", this.CombatResult.site.id.ToString());
            }
        }
        else
        {
            _victoryTopArea.gameObject.SetActive(true);
            _gotList.gameObject.SetActive(true);

            SetNoLootText(APIGame.LOC_TEXT("COMBAT_RESULT_002"));
            ShowGotHeroList(this.CombatResult.changes,false);
            // Overrides the labels that ShowGotHeroList just set: the got label shows only if a
            // currency reward exists.
            if(IsAwardCurrency())
            {
                _gotText.gameObject.SetActive(true);
                _noLootText.gameObject.SetActive(false);
            }
            else
            {
                _gotText.gameObject.SetActive(false);
                _noLootText.gameObject.SetActive(true);
            }
            _againButtonText.text = APIGame.LOC_TEXT("COMBAT_RESULT_008");
            UIEventTrigger.Get(_againButton).onClick = OnBattleNextSite;

            APIGame.audioManager.PlaySoundFx("battle_win", "battle_win",false,0);

            if(_chapterType == 7 || _chapterType == 2)
            {
                APIGame.ddnaManager.SendUserAction("training", "complete", this.CombatResult.site.id.ToString());
            }

            // On the last site the button is hidden but gets the retry text and handler, which
            // ShowAgainButton has already bound.
            if (actorSiteNext == null)
            {
                ShowAgainButton(false);
                _againButtonText.text = APIGame.LOC_TEXT("COMBAT_RESULT_006");
                UIEventTrigger.Get(_againButton).onClick = OnBattleAgainButtonClick;
            }
        }
    }

}
