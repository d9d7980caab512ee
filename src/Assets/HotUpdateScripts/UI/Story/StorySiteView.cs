/*
 * Shows one story site's details in a full-screen modal window and lets the player start a battle,
 * raid the site once or several times, or step to the neighbouring site. Init takes the prefab's
 * UI pieces by index from uiComponents and adjusts layout; RefreshData then asks the shared story
 * view model for the site with the given id, and RefreshView fills every panel from that
 * SiteDetailVO. The displayed site is kept in _siteDetailVo. Site switching, raid results and
 * status changes replace or patch it, then redraw only the parts they affect. AddListener needs
 * Init to have run first, because it wires the button fields and subscribes to view-model and
 * event-manager notifications.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.game.views.vo;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 关卡视图；
/// 
/// 描述和关卡介绍，会从关卡类型基础数据中获取；
/// 
/// 敌人列表和掉落物列表，会从场景数据缓存中获取，如果缺少，调用接口更新
/// </summary>
public class StorySiteView : BaseView
{
    public const string UI_RES_NAME = "StorySitePanel";
    private Button _battleBtn;
    private Button _leftBtn;
    private Button _rightBtn;
    private Button _ruleBtn;
    private Text _desText;
    private Text _enemyText;
    private Text _chapterText;
    private IconText _fitnessText;
    private Text _siteNumText;
    private Text _lootText;
    private Text _costText;
    private Text _maxRoundText;
    private Text _challengedAmountText;
    private GameObject _eliteBg;
    private Button _raidBtn;
    private Button _raidNBtn;
    private GameObject _raidBtnList;
    private GameObject _star1;
    private GameObject _star2;
    private GameObject _star3;
    private GameObject _raidBg;
    private GameObject _locked;
    private Text _lockText;
    private Text _raidText;
    private Text _raid100Text;
    private Text _battleText;
    private Text _eliteStageText;
    /// <summary>
    /// Site currently displayed; set by RefreshData, site switching and raid callbacks, and read
    /// directly by the update methods, so those need RefreshData to have found a site first.
    /// </summary>
    private SiteDetailVO _siteDetailVo;
    private StoryViewModel _viewModel;
    private GameObject _enemyList;
    private GameObject _dropList;
    private GameObject _enemyItem;
    private Image _chapterBg;
    private GameObject _lootIItem;
    private GameObject _leftItem;


    public override void Init()
    {
        base.Init();
        // Marks the view as a full-screen modal window for the view manager before any components
        // are read.
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        _viewModel = APIGame.viewModelManager.storyViewModel;
        // InitCompnent must run before UpdateScreenPosition, which reads _leftItem assigned there.
        InitCompnent();
        UpdateScreenPosition();

    }

    /// <summary>
    /// 初始化组件
    /// </summary>
    void InitCompnent()
    {
        // 进入战斗
        _battleBtn = uiComponents.buttons[0];
        // Button, text and object indexes must match the order in which the prefab lists its
        // components; a reordered prefab silently binds the wrong widgets.
        _raidBtn = uiComponents.buttons[1];
        _raidNBtn = uiComponents.buttons[2];
        _leftBtn = uiComponents.buttons[3];
        _rightBtn = uiComponents.buttons[4];
        _ruleBtn = uiComponents.buttons[5];

        // 关卡描述
        _desText = uiComponents.texts[0];
        _chapterText = uiComponents.texts[1];  //第一章：绿林迷雾
        _siteNumText = uiComponents.texts[2];  // 第一章：1-2 
        _enemyText = uiComponents.texts[3];  //敌人
        _lootText = uiComponents.texts[4];   // 可获得物
        _costText = uiComponents.texts[5];   // 体力消耗
        _maxRoundText = uiComponents.texts[6];   // 最大回合
        _challengedAmountText = uiComponents.texts[7];  // 每日挑战上限
        _lockText = uiComponents.texts[8];
        _raidText = uiComponents.texts[9];
        _raid100Text = uiComponents.texts[10];
        _battleText = uiComponents.texts[11];
        _eliteStageText = uiComponents.texts[12];
        _fitnessText = uiComponents.texts[13] as IconText;

        // objs[0] and objs[12] are not read by this view.
        _enemyItem = uiComponents.objs[1];
        _lootIItem = uiComponents.objs[2];
        _eliteBg = uiComponents.objs[3];
        _star1 = uiComponents.objs[4];
        _star2 = uiComponents.objs[5];
        _star3 = uiComponents.objs[6];
        _raidBg = uiComponents.objs[7];
        _locked = uiComponents.objs[8];
        _raidBtnList = uiComponents.objs[9];  //荡击按钮组件
        _enemyList = uiComponents.objs[10];
        _dropList = uiComponents.objs[11];
        _leftItem = uiComponents.objs[13];
        _chapterBg = uiComponents.images[0];

        // These labels are fixed localized strings set once here; only per-site text is rewritten
        // in RefreshView.
        _battleText.text = APIGame.LOC_TEXT("BUTTON_003"); // 进入战斗
        _enemyText.text = APIGame.LOC_TEXT("SITE_TEXT_01");
        _lootText.text = APIGame.LOC_TEXT("SITE_TEXT_02");
        _eliteStageText.text = APIGame.LOC_TEXT("SITE_TEXT_06");
        _lockText.text = APIGame.LOC_TEXT("SITE_TEXT_07");
        _raidText.text = APIGame.LOC_TEXT("BUTTON_004");
        _chapterText.text = APIGame.LOC_TEXT("SITE_TEXT_14");
    }
    /// <summary>
    /// 横屏制的时候，可能右边的按钮会被挤到外面，需要调整一下位置
    /// </summary>
    void UpdateScreenPosition()
    {
        // Width/height ratio rounded to two places, compared with 4:3 also rounded (1.33).
        // Example: 1920x1080 gives 1.78, which is greater, so nothing changes; 1024x768 gives
        // 1.33, which is not greater, so the left item is moved.
        var screenRate = Math.Round((float) APIGame.viewManager.ScreenWidth / (float) APIGame.viewManager.ScreenHeight,2);
        if (screenRate > Math.Round(4f / 3f,2))return;
        RectTransform rectTransform = _leftItem.GetComponent<RectTransform>();
        Vector2 offset = rectTransform.offsetMin;
        Log.Debug(offset);
        // Keeps the vertical offset but zeroes the left offset, pulling the item's left edge onto
        // its anchor to free horizontal room.
        rectTransform.offsetMin = new Vector2(0, offset.y);
    }

    /// <summary>
    /// 打开队伍界面
    /// </summary>
    void OpenFormationView()
    {
        // Battle entry is gated on the site's single-run cost; only when the view model reports
        // enough fitness is the formation module shown with the view model's FormationVo.
        if (!_viewModel.IsHaveEnoughFitness(_siteDetailVo.cost)){
            UIUtils.ShowFitnessNotEnoughTipWindow();
            return;
        }
        APIGame.moduleManager.DispaterEventToModule("FormationModule", "FormationModule_show", _viewModel.GetFormationVo());
    }

    /// <param name="data">siteID</param>
    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // data is converted to an int site id; the view model switches its selected site and
        // returns that site's details. A null result leaves the previous contents on screen.
        _siteDetailVo = _viewModel.ChangeSelectedSiteInfo(Convert.ToInt32(data));

        if(_siteDetailVo == null)return;

        RefreshView(_siteDetailVo);
    }

    /// <summary>
    /// 刷新关卡视图
    /// </summary>
    /// <param name="siteDetailVo"></param>
    void RefreshView(SiteDetailVO siteDetailVo)
    {
        // 刷新描述
        UpdateDescription(siteDetailVo.description);

        // 刷新关卡数
        UpdateSiteNum(siteDetailVo.chapterSN,siteDetailVo.siteSN);

        // 刷新消耗
        UpdateCost(siteDetailVo.cost);

        // 刷新最大回合数
        UpdateMaxRound(siteDetailVo.maxRounds);

        // 刷新挑战次数
        UpdateDailLimitLeft();

        // 刷新敌人列表
        UpdateEnemyList();

        // 刷新掉落列表
        UpdateDropList();

        // 更新精英关卡的背景
        UpdateEliteBackGround();

        // 更新前后切换按钮状态
        UpdatePreAndNextBtnStatus();
        
        // Sends the site name so the shared header shows it as the title.
        APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, siteDetailVo.siteName);
    }


    void UpdatePreAndNextBtnStatus()
    {
        // Each arrow is shown only when the view model reports a site in that direction, +1 for
        // next and -1 for previous.
        _rightBtn.gameObject.SetActive(_viewModel.FindSite(1));
        _leftBtn.gameObject.SetActive(_viewModel.FindSite(-1));
    }

    void UpdateEnemyList()
    {
        // Enemy cards are pooled under _enemyList: existing children are reused by index and extra
        // ones are cloned from _enemyItem. Example: 3 enemies with 5 children reuse children 0-2
        // and hide 3-4; 6 enemies with 5 children clone one more.
        var currenEnemyVoList = _viewModel.UpdateMercenaries();
        var childCount = _enemyList.transform.childCount;
        var siteCardIndex = 0;
        
        foreach (EnemyVO VO in currenEnemyVoList){
            GameObject siteCardItem = siteCardIndex >= childCount ? UnityEngine.Object.Instantiate(_enemyItem, _enemyList.transform) : _enemyList.transform.GetChild(siteCardIndex).gameObject;
            ActiveCard actorCard = siteCardItem.GetComponent<ActiveCard>();
            // The ActiveCard component is added and initialized only on first use; reused cards
            // keep their component and are just refilled with the new VO.
            if (actorCard == null){
                actorCard = siteCardItem.AddComponent<ActiveCard>();
                actorCard.Initialize();
            }
            actorCard.UpdatePrafab(VO);
            actorCard.FlipHeaderImage();
            siteCardItem.SetActive(true);
            siteCardIndex++;
        }

        // childCount was read before the loop, so only the original children past the last used
        // index are hidden; freshly cloned ones are always active.
        for (; siteCardIndex < childCount; siteCardIndex++){
            GameObject siteCardItem = _enemyList.transform.GetChild(siteCardIndex).gameObject;
            siteCardItem.SetActive(false);
        }
    }

    private void UpdateDropList()
    {
        // Drop cards follow the same reuse-or-clone pooling as the enemy list, using _lootIItem as
        // the template.
        var currentDropCardVoList = _viewModel.UpdateDropping();
        int siteCardIndex = 0;
        int childCount = _dropList.transform.childCount;

        foreach (StaticalCardVO baseCardVo in currentDropCardVoList){
            GameObject droping;
            if(siteCardIndex<childCount)
                droping = _dropList.transform.GetChild(siteCardIndex).gameObject;
            else
                droping = GameObject.Instantiate<GameObject>(_lootIItem, _dropList.transform);
            // Handlers are reassigned on every refresh so a reused item's tip opens for this
            // refresh's card id and item, not the previous site's.
            UIEventTrigger.Get(droping).onTips = null;
            UIEventTrigger.Get(droping).onTips = onTipsClick => {
                // The tip shows vertically next to the pressed item, with a CardAmountVO built
                // from the card's id.
                APIGame.tipsManager.ShowTips<DroppingTipsView>(new TipsManager.TipsData() { trigger = droping, data = CardAmountVO.Initialize(baseCardVo.id), direction = TipsDirection.VERTICAL });
            };
            
            UIEventTrigger.Get(droping).onDown = null;
            UIEventTrigger.Get(droping).onDown = onPointerDownClick => {
                // Press feedback: scales to 110% on pointer down and back to 100% on pointer up.
                droping.transform.localScale = 1.1f * Vector3.one;
            };
            UIEventTrigger.Get(droping).onUp = null;
            UIEventTrigger.Get(droping).onUp = onPointerUpClick =>
            {
                droping.transform.localScale = Vector3.one;
            };
            
            StaticalCard card = droping.GetComponent<StaticalCard>();
            if (card == null)
                card = droping.AddComponent<StaticalCard>();
            // Unlike enemy cards, drop cards call Initialize on every refresh, whether the
            // component is new or reused.
            card.Initialize();
            card.UpdatePrafab(baseCardVo);
            droping.SetActive(true);
            siteCardIndex++;
        }

        // Hides the original children left over when this site has fewer drops than the list
        // already holds.
        for (; siteCardIndex < childCount; siteCardIndex++){
            Transform childAt = _dropList.transform.GetChild(siteCardIndex);
            childAt.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// 刷新关卡描述
    /// </summary>
    /// <param name="description"></param>
    void UpdateDescription(string description)
    {
        _desText.text = description;
    }

    /// <summary>
    /// 刷新关卡数
    /// </summary>
    /// <param name="chapterSN"></param>
    /// <param name="siteSN"></param>
    void UpdateSiteNum(int chapterSN, int siteSN)
    {
        // Example: chapter 1, site 2 shows "1-2".
        _siteNumText.text = chapterSN + "-" + siteSN;
    }
    
    /// <summary>
    /// Builds a rich-text img tag for the tiny icon of the resource identified by type and id. When
    /// Acquisition returns no resource the result is empty, so the caller's text shows with no
    /// icon.
    /// </summary>
    private string TypeIdTinyIconText(int targetType, int targetId, float scale = 1f) {
        Resource resource = Acquisition.GetResource(targetType, targetId, null);
        return resource == null ? string.Empty : string.Format("<img src={0} scale={1} />", (object) resource.tinyIcon, (object) scale);
    }

    /// <summary>
    /// 刷新消耗
    /// </summary>
    /// <param name="cost"></param>
    void UpdateCost(int cost)
    {
        // Localized label followed by the cost in white; the resource icon is appended at 80%
        // scale.
        var desc = string.Format(format: "{0}<color=#FFFFFFFF> {1}</color>", arg0: APIGame.LOC_TEXT("SITE_TEXT_03"), arg1: cost);
        _costText.text = desc+TypeIdTinyIconText((int)ResourceType.RES_GOODS, 4, 0.8f);
    }

    /// <summary>
    /// 刷新战斗回合数
    /// </summary>
    /// <param name="rounds"></param>
    void UpdateMaxRound(int rounds)
    {
        _maxRoundText.text = string.Format("{0}<color=#FFFFFFFF> {1}</color>", APIGame.LOC_TEXT("SITE_TEXT_04"), rounds);
    }
    /// <summary>
    /// 刷新每日挑战上限
    /// </summary>
    void UpdateDailLimitLeft()
    {
        var status = _siteDetailVo.status;
        // A status above zero shows the daily challenge count and the rule button; zero or below
        // hides both.
        if(status > 0)
        { 
            _challengedAmountText.text = string.Format("{0}<color=#FFFFFFFF> {1}</color>",APIGame.LOC_TEXT("SITE_TEXT_05"), _siteDetailVo.dailyCount);
            _challengedAmountText.gameObject.SetActive(true);
            _ruleBtn.gameObject.SetActive(true);
        }else{
            _challengedAmountText.gameObject.SetActive(false);
            _ruleBtn.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 更新背景
    /// </summary>
    void UpdateEliteBackGround()
    {
        var status = _siteDetailVo.status;
        var type = _siteDetailVo.type;
        // Page background depends only on status: zero or below uses the unchallenged sprite,
        // anything above uses the challenged one.
        UIUtils.SetSprite(_chapterBg, status <= 0 ? "story_page_unchallenge" : "story_page_challenged");
        // Type 1 hides all elite decorations. Type 2 shows them. Any other type leaves them as the
        // previous site set them.
        if (type == 1){
            _eliteBg.SetActive(false);
            _star1.SetActive(false);
            _star2.SetActive(false);
            _star3.SetActive(false);

        }else if (type == 2){
            _eliteBg.SetActive(true);
            // For elite sites a status of -1 shows the elite stage text instead of the raid area.
            var isLock = status == -1;
            _eliteStageText.gameObject.SetActive(isLock);
            _raidBg.SetActive(!isLock);
            if (!isLock){
                // Status 3 shows the raid buttons; 1 or 2 shows the locked marker instead. Exactly
                // one star object is active, matching status 1, 2 or 3.
                var isRaid = status == 3;
                _locked.SetActive(!isRaid);
                _raidBtnList.SetActive(isRaid);// 云扫荡
                _star1.SetActive(status == 1);
                _star2.SetActive(status == 2);
                _star3.SetActive(status == 3);
                UpdateTotalRaidCountText();
            }
        }
    }
    /// <summary>
    /// 更新次数和体力
    /// </summary>
    void UpdateTotalRaidCountText()
    {
        // Multi-raid label is the raid text followed by the repeat count, for example "x10" when
        // multiRaidTimes is 10.
        _raid100Text.text = string.Format("{0} x{1}", APIGame.LOC_TEXT("BUTTON_004"), _siteDetailVo.multiRaidTimes);
        _fitnessText.text = APIGame.LOC_TEXT("SITE_TEXT_16", _siteDetailVo.moreRaidCost);
        var textImage = _raidNBtn.transform.GetComponentInChildren<Image>();
        // The multi-raid button's sprite reflects whether the actor can currently afford
        // moreRaidCost; OnFitnessChanged reruns this so it follows fitness changes.
        UIUtils.SetSprite(textImage,GameData.actor.CheckFitness(_siteDetailVo.moreRaidCost)?"BUTTON_011":"button_007");
    }

    /// <summary>
    /// 向前切换关卡
    /// </summary>
    void PreSwitchSite()
    {
        // -1 asks the view model for the previous site. A null result means there is none, and a
        // localized toast is shown for two seconds instead of redrawing.
        SiteDetailVO siteDetailVo = _viewModel.FindActorSite(-1);
        if(siteDetailVo!=null){
            _siteDetailVo = siteDetailVo;
            RefreshView(siteDetailVo);
        }else{
            Toast.Show(APIGame.LOC_TEXT("SITE_TEXT_09"),2f, UITextStyleType.Yellow_light);
        }
    }

    /// <summary>
    /// 向后切换关卡
    /// </summary>
    void NextSwitchSite()
    {
        // +1 asks for the next site, with the same toast when none exists.
        SiteDetailVO siteDetailVo = _viewModel.FindActorSite(1);
        if(siteDetailVo != null)
        {
            _siteDetailVo = siteDetailVo;
            RefreshView(siteDetailVo);
        }else{
            Toast.Show(APIGame.LOC_TEXT("SITE_TEXT_09"), 2f, UITextStyleType.Yellow_light);
        }
    }
    void OnRaidBtnClick(GameObject go)
    {
        // A single raid is gated on the site's normal cost and sent as one run with the multi flag
        // off.
        if (!_viewModel.IsHaveEnoughFitness(_siteDetailVo.cost)){
            UIUtils.ShowFitnessNotEnoughTipWindow();
            return;
        }
        _viewModel.SendRaidCombatRequest(1, false);
    }

    void OnRaidNBtnClick(GameObject go)
    {
        // A multi-raid is gated on moreRaidCost and requests multiRaidTimes runs with the multi
        // flag on.
        if (!_viewModel.IsHaveEnoughFitness(_siteDetailVo.moreRaidCost)){
            UIUtils.ShowFitnessNotEnoughTipWindow();
            return;
        }
        _viewModel.SendRaidCombatRequest(_siteDetailVo.multiRaidTimes, true);
    }
    private void RaidCombatCallback(RaidVO raidVo)
    {
        // Hands the raid result to the story module to show the raid-finished view.
        APIGame.moduleManager.DispaterEventToModule("StoryModule", "RaidFinishedModule_show", raidVo);
        // The site details are fetched again by id so the raid count and daily count below reflect
        // the raid; description and lists are not redrawn.
        _siteDetailVo = _viewModel.ChangeSelectedSiteInfo(_siteDetailVo.siteId);
        UpdateTotalRaidCountText();
        UpdateDailLimitLeft();
    }

    /// <summary>
    /// Runs when the view model reports a status change. It patches status and daily count on the
    /// current VO in place, then redraws only the status-dependent parts.
    /// </summary>
    private void RefreshSite()
    {
        // 如果通关后，关卡的状态会发生改变，且可能是从无到有
        _siteDetailVo.status = _viewModel.GetActorSiteStatus();
        // 每日上限会减1
        _siteDetailVo.dailyCount = _viewModel.UpdateSiteDailyCount();
        UpdateEliteBackGround();
        UpdateDailLimitLeft();
        UpdateTotalRaidCountText();
        // Navigation arrows are evaluated again after the status change.
        UpdatePreAndNextBtnStatus();
    }


    void OpenStorySiteRuleView(GameObject go)
    {
        List<int> fitnessCost = _viewModel.GetSiteFitnessCost();
    }

    void OnFitnessChanged()
    {
        UpdateTotalRaidCountText();
    }

    public override void AddListener()
    {
        base.AddListener();
        _battleBtn.onClick.AddListener(OpenFormationView);
        _leftBtn.onClick.AddListener(PreSwitchSite);
        _rightBtn.onClick.AddListener(NextSwitchSite);
        // UIEventTrigger handlers are assigned rather than added, so each button has exactly one
        // click handler, and RemoveListener clears it by setting null.
        UIEventTrigger.Get(_raidBtn).onClick = OnRaidBtnClick;
        UIEventTrigger.Get(_raidNBtn).onClick = OnRaidNBtnClick;
        UIEventTrigger.Get(_ruleBtn).onClick = OpenStorySiteRuleView;
        
        APIGame.eventManager.Register(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
        _viewModel.OnRaidEnd += RaidCombatCallback;
        _viewModel.OnSiteStatusChanged += RefreshSite;
        _viewModel.OnFitnessChanged += OnFitnessChanged;
        
        // When this view becomes the top of the view stack, it sends its site name again so the
        // header shows it.
        APIGame.eventManager.Register(
            EventNotifyType.VIEW_STACK_CHANGED,
            stackTopView => {
                BaseView itemView = stackTopView as BaseView;
                if (itemView == this){
                    APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, _siteDetailVo.siteName);
                }
            });
        
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        _battleBtn.onClick.RemoveListener(OpenFormationView);
        _leftBtn.onClick.RemoveListener(PreSwitchSite);
        _rightBtn.onClick.RemoveListener(NextSwitchSite);
        UIEventTrigger.Get(_raidBtn).onClick = null;
        UIEventTrigger.Get(_raidNBtn).onClick = null;
        UIEventTrigger.Get(_ruleBtn).onClick = null;
        _viewModel.OnFitnessChanged -= OnFitnessChanged;
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
        _viewModel.OnRaidEnd -= RaidCombatCallback;
        _viewModel.OnSiteStatusChanged -= RefreshSite;
    }
    
    protected void OnCombatFormFinish(object data)
    {
        // Only an instance whose own GameObject is active starts combat with the received
        // formation, so a hidden view does not act on the shared event.
        if (this.gameObject.activeSelf)
        {
            _viewModel.StartCombat(data as FormationVO);
        }
    }
}
