/*
 * Runs the battle overlay: Init binds prefab widgets by fixed array index, RefreshData resets and
 * lays them out for the Site's chapter type, and AddListener and RemoveListener attach and detach
 * the combat event handlers that drive the panel from then on. The turn-order strip lives in
 * _seqDic, a map from "type_id" keys to SequenceObject rows. Step events move, insert, add or
 * destroy those rows with short DOTween sequences, then report back through EndSerialAction.
 * Chapter types 5 and 9 use the _ladderTop header and run three think-time coroutines, whose tick
 * intervals are recomputed from real elapsed time and corrected by server syncs. Other handlers
 * show ultimate and passive skill banners, endless boss cards, emotions and the expedition
 * countdown, and forward presses to the CombatLogic singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using System.Collections;
using gameObjectFactory;
using superTween;
using superFunction;

using System.Linq;
using CombatSerialType = CombatConstant.CombatSerialType;

/// <summary>
/// One panel instance serves every battle. Unity component calls (coroutines, Destroy,
/// GetComponent, Instantiate) reach it through BaseView, and RefreshData must run for each battle
/// before any combat event arrives, because most handlers read _site.
/// </summary>
public class CombatUIView : BaseView
{
    public const string UI_RES_NAME = "CombatUIPanel";
    const string COMBAT_LOOT_CARD_DROP = "ui_combat_loot_card_drop";
    const string COMBAT_LOOT_GOLD_DROP = "ui_combat_loot_gold_drop";

    /// <summary>
    /// Entries that may appear in _site.hiddenComponent. UpdateRightDownButtons hides the matching
    /// control for each entry, and OnBackKeyHandler checks the settings entry. Matching is exact
    /// and case-sensitive, and an unknown entry hides nothing.
    /// </summary>
    private const string Wait_str = "wait";
    private const string Auto_str = "auto";
    private const string Defense_str = "defense";
    private const string Info_str = "info";
    private const string Speed_str = "speed";
    private const string Settings_str = "settings";
    private const string Recording_str = "recording";

    /// <summary>
    /// Event name sent through SuperFunction on the APIGame object. Init subscribes
    /// SetLadderAutoButton to it, so other code can show or hide the auto toggle with a bool.
    /// </summary>
    public const string AUTO_BUTTON = "AUTO_BUTTON";

    /// <summary>
    /// Set once in Init. The rest of the class mixes this field with direct
    /// SingletonBase&lt;CombatLogic&gt;.GetInstance() calls.
    /// </summary>
    private CombatLogic _combatLogic;
    
    private UIComponents _leftDown;
    private UIComponents _rightDown;
    private GameObject _leftTop;
    private GameObject _leftTopBg;
    private Image _lootGoldImage;
    private Image _lootCardImage;
    private GameObject _lootGold;
    private GameObject _lootCard;
    private Transform _lootGoldCollect;
    private Transform _lootCardCollect;
    private UIText _collectCardText;
    private UIText _collectGoldText;
    private GameObject _endLessAward;
    private GameObject _cameraItem;
    private ChestAnimation _chestAnimation;

    /// <summary>
    /// Scroll content that holds every turn-order row except the one at pos 0. A row at pos p sits
    /// at x = _contentCellWidth * (p - 1), so pos 1 is at 0 and pos 4 at 267. The content width is
    /// the row count times 89.
    /// </summary>
    private Transform _content;
    private float _contentCellWidth = 89;
    private RectTransform _rectContent;
    /// <summary>
    /// Base duration of one strip move. Multi-stage moves split it into thirds of about 0.033 s
    /// each, and the end-of-step timeout waits _duration + 0.2 = 0.3 s.
    /// </summary>
    private float _duration = 0.1f;
    /// <summary>
    /// Anchored position of the row at pos 0. That row is parented to uiComponents.objs[1], not to
    /// the scroll content, and is drawn at _firstScale (1.5).
    /// </summary>
    private Vector2 _firstPos = new Vector2(2, -30);
    private Vector2 _preparePos = new Vector2(2, -10);
    /// <summary>
    /// Target for rows whose index is above 5. Inserts, back moves and dead rows travel here before
    /// they are reparented into the content.
    /// </summary>
    private Vector2 _lastPos = new Vector2(583, -51);
    private float _firstScale = 1.5f;
    private RectTransform _scroll;
    /// <summary>
    /// Turn-order rows keyed by the element's type and id joined with an underscore, e.g. "1_1024".
    /// Entries are added on init and JOIN steps and removed when a row dies or a round row leaves
    /// the front. ResetData destroys whatever remains.
    /// </summary>
    private Dictionary<string, SequenceObject> _seqDic;
    private int[] _status = new int[] { 0,0,0,0,0,1,0,1,2,2};

    private Image _leftDownBg;
    private GameObject _speedObj;
    private Image _speedImg;
    public Vector2 LootGoldImagePos = new Vector2(-500, 320);
    public Vector2 LootCardImagePos = new Vector2(-330, 320);

    private RectTransform _attackLeft;
    private RectTransform _attackMiddle;
    private GameObject _attackParticle;
    private Image _attackImageSkill;
    private SpriteRenderer _attackImageHero;
    private UIText _attackSkillDesc;
    private UIText _attackSkillMark;
    private RectTransform _defenseLeft;
    private RectTransform _defenseMiddle;
    private GameObject _defenseParticle;
    private Image _defenseImageSkill;
    private SpriteRenderer _defenseImageHero;
    private UIText _defenseSkillDesc;
    private UIText _defenseSkillMark;

    private Button recordingBt;
    private Text recordingBtText;
    private GameObject recordingBtContainer;

    private Image _ignorTouch;
    private UnityEngine.UI.Toggle _summon;
    private GameObject _summonBubble;
    private UIText _summonBubbleText;
    private bool _canSummon;
    private UnityEngine.UI.Toggle _heroInfo;

    private GameObject _rightTop;
    private GameObject _bossItem;
    private GameObject _bossList;
    private UIText _autoText;
    private UIText _roundText;
    private UIText _endLessSelectText;
    private GameObject _dropping;
    /// <summary>
    /// _bossVOList and _bossCardList are parallel: index i of one describes the card at index i of
    /// the other, and SortEndlessBossCard relies on this. RefreshEndlessData recreates both lists
    /// as empty.
    /// </summary>
    private List<CombatEndlessBossVO> _bossVOList;
    private List<GameObject> _bossCardList;
    /// <summary>
    /// Reserve members received with COMBAT_ENDLESS_CAN_SUMMON. OnSummonClick passes them to the
    /// boss chooser.
    /// </summary>
    private List<Tuple<CombatInitReserveRoleVO, bool>> _summonReserveMembers;
    private Image _endlessBottomBG;

    /// <summary>
    /// Counters that the loot drop callbacks write into the collect labels. RefreshData resets them
    /// to zero.
    /// </summary>
    private int _lootGoldNum;
    private int _lootCardNum;
    /// <summary>
    /// offsetX is the running x offset of SortEndlessBossCard and is reset to -60 on every call.
    /// cardHeight is the 45-unit step between neighbouring cards.
    /// </summary>
    private int offsetX = -60;
    private int cardHeight = 45;
    private int _serialAnimationCount = 0;
    private Site _site;
    private GameObject _endLessEffect;
    private GameObject _talkBubble;


    private GameObject _ladderTop;
    private UIComponents _ladderTopComponents;
    private Image _actionFlag;
    private Image _selfHeadImage;
    private Image _selfTitleImage;
    private Image _otherHeadImage;
    private Image _otherTitleImage;
    private Image _selfFlag;
    private Image _otherFlag;
    private Image _selfGuildIcon;
    private Image _otherGuildIcon;
    private Image _selfTimeBg;
    private Image _otherTimeBg;
    private GameObject _ladderMid;
    private Animator _ladderMidAnim;
    private UIText _countDown;
    private UIText _countText;
    private UIText _preCountText;
    private UIText _selfName;
    private UIText _selfThinkTimeText;
    private Animator _selfThinkTimeAnim;
    private UIText _otherName;
    private UIText _otherThinkTimeText;
    private Animator _otherThinkTimeAnim;
    private UIText _selfGuildName;
    private UIText _otherGuildName;
    private Image _selfRoundBg;
    private Image _otherRoundBg;
    private GameObject _selfInfo;
    private GameObject _otherInfo;
    /// <summary>
    /// Think-time state in milliseconds for the player (self), the opponent (other) and the current
    /// turn (current). *_ThinkTime is the budget measured from *_ThinkTimeStart, *_RemainTime is
    /// what is left after elapsed time, and *_ShowTime is the whole-second value on screen.
    /// </summary>
    private long _selfThinkTime;
    private long _otherThinkTime;
    private long _currentThinkTime;
    /// <summary>
    /// Whether the current turn belongs to the player. It gates the warning icons, the
    /// end-of-thinking notice and ClearUltEffect, and is set by LadderSyncThinktime and
    /// StopOrStarThinkTime.
    /// </summary>
    private bool _isSelfRound;
    /// <summary>
    /// Each think-time coroutine checks its flag after every wait. Clearing the flag makes that
    /// coroutine end at its next wake-up.
    /// </summary>
    private bool _updateSelfTime;
    private bool _updateOtherTime;
    private bool _updateCurrentTime;
    /// <summary>
    /// Real-time seconds each think-time coroutine waits before its next tick. The value is
    /// remaining ms / (shown seconds * 1000), so the displayed count reaches zero together with the
    /// remaining time.
    /// </summary>
    private float _selfIntervalTime;
    private float _otherIntervalTime;
    private float _currentIntervalTime;
    /// <summary>
    /// TimeUtil.Milliseconds values taken when timing starts or is resynced. Elapsed time in the
    /// coroutines is measured from these.
    /// </summary>
    private long _selfThinkTimeStart;
    private long _otherThinkTimeStart;
    private long _currentThinkTimeStart;
    private long _selfShowTime;
    private long _otherShowTime;
    private long _currentShowTime;
    private long _selfRemainTime;
    private long _otherRemainTime;
    private long _currentRemainTime;
    private ActorInfoVO _selfActor;
    private ActorInfoVO _otherActor;

    private UIText _gameIdText;
    private UIButton _selfTimeoutInfo;
    private UIButton _otherTimeoutInfo;

    public UIButton _tipsButton;
    private Image _tipsHightLightImage;
    private Tween _tween;

    private Button _ultButton;
    private Image _ultSkillImage;
    private GameObject _ultPrepareGameObject;
    private Button _supportButton;


    private UnityEngine.UI.Toggle _emotionToggle;
    private UnityEngine.UI.Toggle _emotionLockToggle;
    private Image _emotionMask;
    private GameObject _selfEmotionRoot;
    private GameObject _otherEmotionRoot;
    private GameObject _overTime;
    private List<GameObject> _warningTimes;

    /// <summary>
    /// Gains one "B" per press of testPasswordButton. OnTestPasswordButtonClick acts when the value
    /// equals "BBBBB" and then empties it.
    /// </summary>
    private string reportPassword=null;
    private Button testPasswordButton;
    private Button password1;
    private Button password2;


    private GameObject _expeditionRoot;
    private GameObject _midCountTimeObj;
    private UIButton _expeditionInfoBtn;
    private UIText _expeditionCountDownText;
    private UIText _expeditionCountDownNumText;

    public CombatUIView()
    {

    }

    /// <summary>
    /// The talk bubble that Init takes from uiComponents.objs[15]. SetTalkBubbleActive decides when
    /// it is visible.
    /// </summary>
    public GameObject TalkBubble
    {
        get
        {
            return _talkBubble;
        }
    }

    /// <summary>
    /// Binds every widget by a fixed index into the prefab's UIComponents arrays, so reordering
    /// those lists in the prefab changes what each field points to. It also sets static localized
    /// labels, adds and initializes a ChestAnimation on the camera item, and hides the timer
    /// warnings. Run it before RefreshData, AddListener or any handler, since they all use these
    /// fields.
    /// </summary>
    public override void Init()
    {
        base.Init();
        viewParams.viewContainerType = ViewContainerType.FRONTUICANVAS;
        viewParams.viewType = ViewType.MODAL_WINDOW_SCENE;

        _combatLogic = SingletonBase<CombatLogic>.GetInstance();

        // objs[0] is the lower-right group and objs[1] the lower-left group. The lower-left
        // group's first three objects are the hero, round and round-end row templates that the
        // Create*Sequence methods clone, so they are switched off here.
        _leftDown = uiComponents.objs[1].GetComponent<UIComponents>();
        _rightDown = uiComponents.objs[0].GetComponent<UIComponents>();
        _endLessEffect = _rightDown.objs[0];
        _leftDown.objs[0].SetActive(false);
        _leftDown.objs[1].SetActive(false);
        _leftDown.objs[2].SetActive(false);

        // The speed button's parent is the object that gets hidden. Its Image is what
        // SetSpeedSprite repaints after a speed change.
        _speedObj = uiComponents.buttons[3].transform.parent.gameObject;
        _speedImg = uiComponents.buttons[3].GetComponent<Image>();

        _supportButton = uiComponents.buttons[5];

        _leftTop = uiComponents.objs[2];
        _leftTopBg = _leftTop.GetComponent<UIComponents>().objs[0];
        _lootGold = _leftTop.GetComponent<UIComponents>().objs[1];
        _lootCard = _leftTop.GetComponent<UIComponents>().objs[2];
        _lootGoldImage = _leftTop.GetComponent<UIComponents>().images[0];
        _lootCardImage = _leftTop.GetComponent<UIComponents>().images[1];

        _endLessAward = _leftTop.GetComponent<UIComponents>().objs[6];
        _cameraItem = _leftTop.GetComponent<UIComponents>().objs[5];
        // The chest animation component is added at runtime. UpdateBossStatus later picks its clip
        // from the daily award for the kill count.
        _chestAnimation = _cameraItem.AddComponent<ChestAnimation>();
        _chestAnimation.Initialize();

        _collectGoldText = _leftTop.GetComponent<UIComponents>().texts[0] as UIText;
        _collectCardText = _leftTop.GetComponent<UIComponents>().texts[1] as UIText;

        // The lower-left scroll rect hosts the turn-order strip. _content receives the rows,
        // _rectContent is resized to fit them, and _scroll's anchored x is the base for insert and
        // join targets.
        _content = _leftDown.scrollRects[0].content;
        _rectContent = _content.GetComponent<RectTransform>();
        _scroll = _leftDown.scrollRects[0].GetComponent<RectTransform>();
        _seqDic = new Dictionary<string, SequenceObject>();
        _leftDownBg = _leftDown.images[0];

        _ultButton = _leftDown.buttons[0];
        _ultSkillImage = _ultButton.gameObject.GetComponent<Image>();
        _ultPrepareGameObject = _leftDown.objs[4];

        _attackLeft = uiComponents.objs[3].GetComponent<RectTransform>();
        _attackMiddle = uiComponents.objs[4].GetComponent<RectTransform>();

        _defenseLeft = uiComponents.objs[5].GetComponent<RectTransform>();
        _defenseMiddle = uiComponents.objs[6].GetComponent<RectTransform>();
        _ignorTouch = uiComponents.images[2];

        _summon = uiComponents.toggles[1];
        _summonBubble = _summon.gameObject.GetComponent<UIComponents>().objs[0];
        _summonBubbleText = _summon.GetComponent<UIComponents>().texts[0] as UIText;
        _summonBubbleText.text = APIGame.LOC_TEXT("COMBAT_VIEW_017");

        _heroInfo = uiComponents.toggles[2];

        _rightTop = uiComponents.objs[11];
        _bossItem = uiComponents.objs[12];
        _bossList = uiComponents.objs[13];

        _endlessBottomBG = uiComponents.images[3];
        _endLessSelectText = uiComponents.texts[5] as UIText;
        _endLessSelectText.text = APIGame.LOC_TEXT("COMBAT_VIEW_015");

        _dropping = uiComponents.objs[14];
        _autoText = uiComponents.texts[6] as UIText;
        _autoText.SetFixFontSize();
        _autoText.text = APIGame.LOC_TEXT("COMBAT_AUTO");

        _roundText = uiComponents.texts[0] as UIText;

        _talkBubble = uiComponents.objs[15];
        uiComponents.texts[1].text = APIGame.LOC_TEXT("COMBAT_VIEW_011");

        recordingBt = uiComponents.buttons[6];

        recordingBtText = uiComponents.texts[7];
        recordingBtText.gameObject.SetActive(false);


        // The recording button is bound here rather than in AddListener, so RemoveListener does
        // not detach it.
        UIEventTrigger.Get(recordingBt).onClick = Recording;

        recordingBtContainer = uiComponents.objs[18];


        _ladderTop = uiComponents.objs[17];
        _ladderTopComponents = _ladderTop.GetComponent<UIComponents>();
        _actionFlag = _ladderTopComponents.images[0];
        _selfHeadImage = _ladderTopComponents.images[1];
        _otherHeadImage = _ladderTopComponents.images[3];
        _selfRoundBg = _ladderTopComponents.images[5];
        _otherRoundBg = _ladderTopComponents.images[6];
        _selfFlag = _ladderTopComponents.images[7];
        _otherFlag = _ladderTopComponents.images[8];
        _selfTitleImage = _ladderTopComponents.images[10];
        _otherTitleImage = _ladderTopComponents.images[11];
        _selfGuildIcon = _ladderTopComponents.images[12];
        _otherGuildIcon = _ladderTopComponents.images[13];
        _selfTimeBg = _ladderTopComponents.images[14];
        _otherTimeBg = _ladderTopComponents.images[15];

        _countDown = _ladderTopComponents.texts[0] as UIText;
        _countDown.text = APIGame.LOC_TEXT("COMBAT_VIEW_016");
        _countText = _ladderTopComponents.texts[1] as UIText;
        _selfName = _ladderTopComponents.texts[2] as UIText;
        _selfThinkTimeText = _ladderTopComponents.texts[3] as UIText;
        _selfThinkTimeAnim = _selfThinkTimeText.gameObject.GetComponent<Animator>();
        _otherName = _ladderTopComponents.texts[4] as UIText;
        _otherThinkTimeText = _ladderTopComponents.texts[5] as UIText;
        _otherThinkTimeAnim = _otherThinkTimeText.gameObject.GetComponent<Animator>();
        _preCountText = _ladderTopComponents.texts[6] as UIText;

        _selfGuildName = _ladderTopComponents.texts[7] as UIText;
        _otherGuildName = _ladderTopComponents.texts[8] as UIText;

        _selfInfo = _ladderTopComponents.objs[0];
        _otherInfo = _ladderTopComponents.objs[1];
        _ladderMid = _ladderTopComponents.objs[2];
        _ladderMidAnim = _ladderMid.GetComponent<Animator>();

        _emotionToggle = _ladderTopComponents.toggles[0];
        _emotionLockToggle = _ladderTopComponents.toggles[1];
        _emotionMask = _ladderTopComponents.images[9];
        _selfEmotionRoot = uiComponents.objs[19];
        _otherEmotionRoot = uiComponents.objs[20];

        _tipsButton = uiComponents.buttons[4] as UIButton;
        _tipsHightLightImage = uiComponents.images[4];

        _gameIdText = uiComponents.texts[8] as UIText;
        _selfTimeoutInfo = _ladderTopComponents.buttons[0] as UIButton;
        _otherTimeoutInfo = _ladderTopComponents.buttons[1] as UIButton;

        _expeditionRoot = uiComponents.objs[22];
        UIComponents expeditionComponent = _expeditionRoot.GetComponent<UIComponents>();
        _expeditionInfoBtn = expeditionComponent.buttons[0] as UIButton;
        _expeditionCountDownText = expeditionComponent.texts[0] as UIText;
        _expeditionCountDownNumText = expeditionComponent.texts[1] as UIText;
        _expeditionCountDownText.text = APIGame.LOC_TEXT("ARENA_TEXT_16");
        _midCountTimeObj = expeditionComponent.objs[0];


        testPasswordButton = uiComponents.buttons[7];
        password1 = uiComponents.buttons[8];
        password2 = uiComponents.buttons[9];
        _overTime = uiComponents.objs[21];


        // Five countdown warning objects, in order. ShowWarningTime(n) activates entry n - 1, so
        // entry 0 belongs to the final second and entry 4 to the fifth.
        _warningTimes = new List<GameObject>();
        _warningTimes.Add(_overTime.GetComponent<UIComponents>().objs[0]);
        _warningTimes.Add(_overTime.GetComponent<UIComponents>().objs[1]);
        _warningTimes.Add(_overTime.GetComponent<UIComponents>().objs[2]);
        _warningTimes.Add(_overTime.GetComponent<UIComponents>().objs[3]);
        _warningTimes.Add(_overTime.GetComponent<UIComponents>().objs[4]);
        HideWarningTime();


        uiComponents.texts[9].text = APIGame.LOC_TEXT("BUTTON_007");

        // Subscribed once here and not removed in RemoveListener, so the AUTO_BUTTON event reaches
        // this view between listener cycles too.
        SuperFunction.Instance.AddEventListener<bool>(APIGame.Instance().gameObject, AUTO_BUTTON, SetLadderAutoButton);
    }

    /// <summary>
    /// Asks the check-in module to show its rule popup with the localized expedition text.
    /// AddListener binds this to the expedition info button.
    /// </summary>
    private void ExpeditionInfoClick(GameObject go)
    {
        APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("GUILD_EXPEDITION_019"));
    }

    /// <summary>
    /// Deactivates all five warning objects and their parent. It runs in Init, on enter and exit,
    /// and when the turn clock reaches zero.
    /// </summary>
    private void HideWarningTime()
    {
        foreach (GameObject obj in _warningTimes)
        {
            obj.SetActive(false);
        }
        _overTime.SetActive(false);
    }

    /// <summary>
    /// Warnings appear only during the player's own round. Each call turns on one more entry and
    /// leaves the others on, so calls with 5, 4 and 3 leave entries 4, 3 and 2 active until
    /// HideWarningTime. A value outside 1..5 shows only the parent.
    /// </summary>
    private void ShowWarningTime(int countDown)
    {
        if (!_isSelfRound)
        {
            return;
        }
        _overTime.SetActive(true);

        if (countDown > 0 && countDown <= _warningTimes.Count)
        {
            _warningTimes[countDown - 1].SetActive(true);
        }

    }
    
    

    public override void OnEnter()
    {
        base.OnEnter();
        HideWarningTime();

        // On devices the view manager flags as iPhone X, the panel is inset by 72 units on both
        // sides.
        if (APIGame.viewManager.isIphoneX)
        {
            RectTransform trans = GetComponent<RectTransform>();
            trans.offsetMax = new Vector2(-72, 0);
            trans.offsetMin = new Vector2(72, 0);
        }

        // The emotion toggle is hidden while the ladder view model reports IsTrailMode.
        _emotionToggle.gameObject.SetActive(APIGame.viewModelManager.ladderActivatedViewModel.IsTrailMode() == false);
    }

    /// <summary>
    /// Caches the two "collected" markers that the drop animations show briefly when an item lands,
    /// and starts them hidden.
    /// </summary>
    public override void AddEffectToView()
    {
        _lootGoldCollect = _leftTop.GetComponent<UIComponents>().objs[3].transform;
        _lootGoldCollect.gameObject.SetActive(false);
        _lootCardCollect = _leftTop.GetComponent<UIComponents>().objs[4].transform;
        _lootCardCollect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Left empty, so calls to set this view's sorting order have no effect on it.
    /// </summary>
    public override void SetViewSortingOrder(int sortingOrder)
    {
    }

    /// <summary>
    /// Resets the panel for a new battle, then lays it out by chapter type. Types 5 and 9 show the
    /// header with timers and emotions, type 4 shows the endless loot and boss area, and type 11
    /// outside replay shows the expedition bar. Groups that slide in later are first parked
    /// off-screen with zero-duration tweens. Replay handling runs last and overrides the visibility
    /// chosen earlier.
    /// </summary>
    public override void RefreshData(object data = null)
    {
        base.RefreshData(data);
        _emotionToggle.isOn = false;
        _emotionLockToggle.isOn = false;
        _gameIdText.gameObject.SetActive(false);
        // data must be a Site, since the chapter checks below and most handlers dereference _site.
        _site = data as Site;
        UIUtils.SetSprite(_leftDownBg, "battleArray_bg_blue");

        _roundText.text = APIGame.LOC_TEXT("COMBAT_ROUND") + " 1";
        _talkBubble.SetActive(false);
        _collectCardText.text = "0";
        _collectGoldText.text = "0";
        _lootGoldNum = 0;
        _lootCardNum = 0;
        _ignorTouch.gameObject.SetActive(false);

        _leftTop.SetActive(false);
        _leftTopBg.SetActive(false);
        _endLessAward.SetActive(false);

        uiComponents.toggles[0].isOn = false;

        _ultButton.gameObject.SetActive(false);
        _ultPrepareGameObject.gameObject.SetActive(false);

        _heroInfo.isOn = false;

        // Park positions. StartCombatAnimation slides these groups to 0, and EndCombatAnimation
        // returns them to these same values, so the two must stay in step.
        uiComponents.objs[0].GetComponent<RectTransform>().DOAnchorPosY(-402, 0f);
        uiComponents.objs[1].GetComponent<RectTransform>().DOAnchorPosY(-280, 0f);
        uiComponents.objs[2].GetComponent<RectTransform>().DOAnchorPosY(100, 0f);
        _ladderTop.GetComponent<RectTransform>().DOAnchorPosY(150, 0f);
        _emotionToggle.GetComponent<RectTransform>().DOAnchorPosX(-200, 0f);

        _ladderTop.SetActive(false);
        SetButtonInteractable(true);

        _endlessBottomBG.gameObject.SetActive(false);

        _canSummon = false;

        _rightTop.gameObject.SetActive(false);
        _summon.gameObject.SetActive(false);

        _summonBubble.gameObject.SetActive(false);

        _supportButton.transform.parent.gameObject.SetActive(false);

        _emotionMask.gameObject.SetActive(false);
        _emotionToggle.gameObject.SetActive(false);
        _emotionLockToggle.gameObject.SetActive(false);


        _expeditionRoot.GetComponent<RectTransform>().DOAnchorPosY(150, 0f);
        _expeditionRoot.SetActive(false);

        // Starting labels only. InitLadderTimeCount replaces them with the real budgets when
        // COMBAT_INIT_LADDER_TIMEOUT arrives.
        if (_site.GetBelongChapter().type == 5 || _site.GetBelongChapter().type == 9)
        {
            this._countText.text = TimeUtil.FormatCountdownSeconds(20000);
            this._selfThinkTimeText.text = TimeUtil.Format(180000, "mm:ss");
            this._otherThinkTimeText.text = TimeUtil.Format(180000, "mm:ss");
            this._selfTimeoutInfo.gameObject.SetActive(false);
            this._otherTimeoutInfo.gameObject.SetActive(false);

            _leftTop.SetActive(false);

            _ladderTop.SetActive(true);
            _ladderMid.SetActive(true);

            _selfTimeBg.gameObject.SetActive(true);
            _otherTimeBg.gameObject.SetActive(true);

            _selfGuildIcon.gameObject.SetActive(false);
            _otherGuildIcon.gameObject.SetActive(false);

            _selfGuildName.gameObject.SetActive(false);
            _otherGuildName.gameObject.SetActive(false);

            _emotionToggle.isOn = false;
            _emotionLockToggle.isOn = false;

            _emotionToggle.gameObject.SetActive(true);

            _supportButton.transform.parent.gameObject.SetActive(true);
            // The support button's parent was just activated. A channel setting can hide it again.
            if (GameConfig.Channel.disabledHelpShift)
            {
                _supportButton.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            // Only type 4 shows the loot panel. RefreshEndlessData also creates the empty boss
            // lists that UpdateBossStatus fills.
            if (_site.GetBelongChapter().type == 4)
            {
                _leftTop.SetActive(true);
                RefreshEndlessData();
            }
            else
            {
                _leftTop.SetActive(false);
            }

            // Type 11 outside replay slides the expedition bar to y 0. Any other case parks it at
            // y 150 and hides it.
            if (_site.GetBelongChapter().type == 11 && !SingletonBase<CombatLogic>.GetInstance().IsReplay)
            {
                _expeditionRoot.GetComponent<RectTransform>().DOAnchorPosY(0, 0f);
                _expeditionRoot.SetActive(true);

                // The middle countdown runs only when the current boss has sn 3 and the season
                // ends less than 1,800,000 ms (30 minutes) after server time, with each link of
                // the season chain null-checked first. For example, an endTime 1,200,000 ms ahead
                // starts the per-second tick, while 2,000,000 ms ahead hides the countdown.
                if (APIGame.viewModelManager.guildViewModel.GetCurBossData() != null && APIGame.viewModelManager.guildViewModel.GetCurBossData().sn == 3 && APIGame.viewModelManager.guildViewModel.actorGuildExpeditionDashboard.actorSeason != null && APIGame.viewModelManager.guildViewModel.actorGuildExpeditionDashboard.actorSeason.season != null && APIGame.viewModelManager.guildViewModel.actorGuildExpeditionDashboard.actorSeason.season.season != null && (APIGame.viewModelManager.guildViewModel.actorGuildExpeditionDashboard.actorSeason.season.season.endTime - TimeUtil.ServerMilliseconds) < 1800000)
                {
                    RefreshExpeditionData();
                    _midCountTimeObj.gameObject.SetActive(true);
                }
                else
                {
                    _midCountTimeObj.gameObject.SetActive(false);
                }

            }
            else
            {
                _expeditionRoot.GetComponent<RectTransform>().DOAnchorPosY(150, 0f);
                _expeditionRoot.SetActive(false);
            }
        }

        // Restores the default lower-right buttons, then hides those named in
        // _site.hiddenComponent.
        UpdateRightDownButtons();

        _tipsButton.gameObject.SetActive(APIGame.viewManager.GetView<CombatView>().ShowHintBt());

        // Outside types 5 and 9, the time scale is restored from the per-actor preference that
        // OnClick writes, defaulting to 1. The int is cast to byte, so only its low eight bits are
        // kept.
        if (_site.GetBelongChapter().type != 5 && _site.GetBelongChapter().type != 9)
        {
            byte speed = (byte)PlayerPrefs.GetInt("PREFS_KEY_COMBAT_TIMESCALE" + GameData.actorId, 1);
            _combatLogic.SetTimeScale(speed);
            _combatLogic.SetSpeedSprite(_speedImg);
        }

        // The yoyo fade loops without end (-1 loops). It is created only once, because _tween
        // stays set afterwards.
        if (_tipsButton.gameObject.activeSelf && _tween == null)
        {
            _tween = _tipsHightLightImage.DOFade(1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }

        // Replay turns the speed control back on and hides wait, defense, auto, hero info,
        // support, emotions and the timers, whatever the chapter branches above chose.
        if (SingletonBase<CombatLogic>.GetInstance().IsReplay)
        {
            byte speed = (byte)PlayerPrefs.GetInt("PREFS_KEY_COMBAT_TIMESCALE" + GameData.actorId, 1);
            _combatLogic.SetTimeScale(speed);
            _combatLogic.SetSpeedSprite(_speedImg);

            uiComponents.buttons[0].transform.parent.gameObject.SetActive(false);
            uiComponents.buttons[1].transform.parent.gameObject.SetActive(false);
            uiComponents.toggles[0].gameObject.SetActive(false);
            _heroInfo.gameObject.SetActive(false);
            _supportButton.transform.parent.gameObject.SetActive(false);

            _speedObj.gameObject.SetActive(true);
            uiComponents.buttons[2].transform.parent.gameObject.SetActive(true);
            _emotionMask.gameObject.SetActive(false);
            _emotionToggle.gameObject.SetActive(false);
            _emotionLockToggle.gameObject.SetActive(false);

            _ladderMid.SetActive(false);
            _selfTimeBg.gameObject.SetActive(false);
            _otherTimeBg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Every call starts from the same defaults (wait, defense, settings, auto and speed shown,
    /// hero info hidden, recording as the channel allows), so repeated calls do not pile up hidden
    /// state. Each hiddenComponent entry then hides at most one control, and repeated entries do no
    /// harm.
    /// </summary>
    private void UpdateRightDownButtons()
    {
        uiComponents.buttons[0].transform.parent.gameObject.SetActive(true);
        uiComponents.buttons[1].transform.parent.gameObject.SetActive(true);
        uiComponents.buttons[2].transform.parent.gameObject.SetActive(true);
        if (GameConfig.Channel.showRecordingBt)
        {
            recordingBtContainer.SetActive(true);
        }
        else
        {
            recordingBtContainer.SetActive(false);
        }
        uiComponents.toggles[0].gameObject.SetActive(true);
        _heroInfo.gameObject.SetActive(false);

        _speedObj.gameObject.SetActive(true);

        string[] hiddenComponent = _site.hiddenComponent;
        for (int i = 0; i < hiddenComponent.Length; i++)
        {
            if (Wait_str.Equals(hiddenComponent[i]))
            {
                uiComponents.buttons[0].transform.parent.gameObject.SetActive(false);
            }
            else if (Defense_str.Equals(hiddenComponent[i]))
            {
                uiComponents.buttons[1].transform.parent.gameObject.SetActive(false);
            }
            else if (Auto_str.Equals(hiddenComponent[i]))
            {
                uiComponents.toggles[0].gameObject.SetActive(false);
            }
            else if (Info_str.Equals(hiddenComponent[i]))
            {
                _heroInfo.gameObject.SetActive(false);
            }
            else if (Speed_str.Equals(hiddenComponent[i]))
            {
                _speedObj.gameObject.SetActive(false);
            }
            else if (Settings_str.Equals(hiddenComponent[i]))
            {
                uiComponents.buttons[2].transform.parent.gameObject.SetActive(false);
            }
            else if (Recording_str == hiddenComponent[i])
            {
                recordingBtContainer.SetActive(false);
            }
        }
    }

    /// <summary>
    /// SuperFunction listener for AUTO_BUTTON. The index argument is ignored, and only the bool
    /// decides whether the auto toggle shows.
    /// </summary>
    private void SetLadderAutoButton(int _index, bool visible)
    {
        uiComponents.toggles[0].gameObject.SetActive(visible);
    }

    /// <summary>
    /// Replaces the boss lists with empty ones, so the first UpdateBossStatus builds new cards. It
    /// parks the right-top area at y 180 and, for type 4, shows the summon toggle switched off. Old
    /// card objects are destroyed on exit by ClearBossCardList.
    /// </summary>
    private void RefreshEndlessData()
    {
        _bossVOList = new List<CombatEndlessBossVO>();
        _bossCardList = new List<GameObject>();
        _rightTop.GetComponent<RectTransform>().DOAnchorPosY(180, 0f);
        if (_site.GetBelongChapter().type == 4)
        {
            _summon.gameObject.SetActive(true);
            _summon.isOn = false;
            _rightTop.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Starts a once-per-second tick of RefreshExpeditionCountDown. StopExpeditionTimer or the
    /// countdown reaching zero stops it.
    /// </summary>
    private void RefreshExpeditionData()
    {
        TickUtil.TickPerSecond(RefreshExpeditionCountDown);
    }

    /// <summary>
    /// Stops the tick and puts the COMBAT_VIEW_010 text in the number label. RemoveListener calls
    /// it as well.
    /// </summary>
    public void StopExpeditionTimer()
    {
        TickUtil.StopPerSecondTick(RefreshExpeditionCountDown);
        _expeditionCountDownNumText.text = APIGame.LOC_TEXT("COMBAT_VIEW_010");
    }

    /// <summary>
    /// Counts down to the guild boss end time in server milliseconds. Integer division treats
    /// anything under 1000 ms as finished: 999 / 1000 is 0. At that point the tick stops, the
    /// battle is ended through CombatLogic.EndCombat, and an alert opens whose confirm callback
    /// hides the combat module and opens the expedition report.
    /// </summary>
    private void RefreshExpeditionCountDown()
    {
        GuildViewModel guildViewModel = APIGame.viewModelManager.guildViewModel;

        long time = guildViewModel.GetBossOverTime() - TimeUtil.ServerMilliseconds;
        if (time / 1000 <= 0)
        {
            time = 0;
            TickUtil.StopPerSecondTick(RefreshExpeditionCountDown);
            _expeditionCountDownNumText.text = APIGame.LOC_TEXT("COMBAT_VIEW_010");
            SingletonBase<CombatLogic>.GetInstance().EndCombat();

            TipContent tipContent = TipContent.CreateAlertTip(APIGame.LOC_TEXT("GUILD_EXPEDITION_026"), APIGame.LOC_TEXT("BUTTON_011"));
            SmallWindowView.Show(tipContent, (type) =>
            {
                APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_hide");
                APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_GuildExpedition_Report_show");
            });

            return;
        }

        _expeditionCountDownNumText.text = TimeUtil.FormatDdHhmmss(time);
    }

    /// <summary>
    /// Restores the main music except for types 5 and 9, and destroys the endless boss cards.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        HideWarningTime();
        if (_site.GetBelongChapter().type != 5 && _site.GetBelongChapter().type != 9)
        {
            APIGame.audioManager.PlayBGM("bgm_main", true);
        }

        ClearBossCardList();
    }

	/// <summary>
	/// _bossCardList exists only after RefreshEndlessData has run, hence the null check. The list
	/// is emptied but kept.
	/// </summary>
	private void ClearBossCardList ()
	{
		if (_bossCardList != null)
		{
			foreach (var item in _bossCardList)
			{
				Destroy(item);
			}
			_bossCardList.Clear();
		}
	}

    /// <summary>
    /// Each press adds "B". On the fifth press the buffer is emptied and a combat report is
    /// uploaded. A live battle sends the current report with the text in Log.rememberMsg, using
    /// code 1 when Log.Remember is set and 2 otherwise. A replay first turns on Log.Remember,
    /// downloads the record, then sends with code 3. The upload result appears as a toast.
    /// </summary>
    private void OnTestPasswordButtonClick(GameObject obj)
    {
        if (reportPassword == null)
        {
            reportPassword = string.Empty;
        }
        reportPassword += "B"; 

        if (reportPassword.Equals("BBBBB"))
        {
            reportPassword = string.Empty;
            // Before uploading, the live report is JSON-encoded and appended with a timestamp to
            // Log.rememberMsg when that buffer exists, followed by GameData.UserIP. It is also
            // printed when GameConstant.CombatDebug is on.
            if(!SingletonBase<CombatLogic>.GetInstance().IsReplay)
            {
                CombatReportVO combatReportVo = CombatBridge.GetInstance().GetCombatReport();
                if (Log.rememberMsg != null)
                {
                    Log.rememberMsg.AppendFormat("[{0}]: {1}\n",DateTime.Now.ToString(), JSON.Encode(combatReportVo));
                    Log.rememberMsg.AppendFormat("[{0}]: {1}\n", DateTime.Now.ToString(), GameData.UserIP);
                }

                if (GameConstant.CombatDebug)
                {
                    Log.Debug(JSON.Encode(combatReportVo));
                }

                // Types 5 and 9 report LadderUtils.GAME_ID instead of the site id.
                int chapterId = _site.id;
                if (SingletonBase<CombatLogic>.GetInstance().ChapterType() == 5 || SingletonBase<CombatLogic>.GetInstance().ChapterType() == 9)
                {
                    chapterId = (int)LadderUtils.GAME_ID;
                }

                // Code 1 passes the defense team id as the third argument, and code 2 passes the
                // site id.
                if (Log.Remember)
                {

                    GameService.SendErrorCombatReport(chapterId, (int)GameData.actor.id, combatReportVo.CombatInitDataVo.initTeamDefense.id, 1, Log.rememberMsg.ToString(), (ResponseUpload response) =>
                    {
                        if (response.result)
                        {
                            Toast.Show("SEND SUCCESS", 2, UITextStyleType.SystemDescriptionOutLine);
                        }
                        else
                        {
                            Toast.Show(response.message, 2, UITextStyleType.SystemDescriptionOutLine);
                        }
                    });
                }
                else
                {
                    GameService.SendErrorCombatReport(chapterId, (int)GameData.actor.id, _site.id, 2, Log.rememberMsg.ToString(), (ResponseUpload response) =>
                    {
                        if (response.result)
                        {
                            Toast.Show("SEND SUCCESS", 2, UITextStyleType.SystemDescriptionOutLine);
                        }
                        else
                        {
                            Toast.Show(response.message, 2, UITextStyleType.SystemDescriptionOutLine);
                        }
                    });
                }
            }
            else
            {
                // Log.Remember stays on while the record downloads and is switched off in the
                // callback before the upload. The replay's gameId goes through Utils.CheckInt to
                // become the first argument.
                ReplayCombatVO replayCombatVO = SingletonBase<CombatLogic>.GetInstance().ReplayCombatVO();
                if (replayCombatVO != null)
                {
                    Log.Remember = true;
                    GameService.GetCombatRecord(replayCombatVO.gameId, replayCombatVO.gameType, (ServiceResponse response) =>
                    {
                        Log.Remember = false;
                        Log.rememberMsg.AppendFormat("[{0}]: {1}\n", DateTime.Now.ToString(), GameData.UserIP);
                        GameService.SendErrorCombatReport(Utils.CheckInt(replayCombatVO.gameId), (int)GameData.actor.id, 0, 3, Log.rememberMsg.ToString(), (ResponseUpload response1) =>
                        {
                            if (response1.result)
                            {
                                Toast.Show("SEND SUCCESS", 2, UITextStyleType.SystemDescriptionOutLine);
                            }
                            else
                            {
                                Toast.Show(response1.message, 2, UITextStyleType.SystemDescriptionOutLine);
                            }
                        });
                    });
                }
            } 
        }

    }

    private void OnTestPassword1Click(GameObject obj)
    {
    }

    private void OnTestPassword2Click(GameObject obj)
    {
    }

    /// <summary>
    /// Registers every combat event handler and pointer callback. Each Register here is paired with
    /// an UnRegister in RemoveListener, so keep the two lists in step when adding events.
    /// </summary>
    public override void AddListener()
    {
        APIGame.eventManager.Register(EventNotifyType.COMBAT_SERIALACTION_INIT, SerialActionInitEventCallback);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_SERIALACTION_RESETHEAD, HandleResetSequenceHead);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_SERIALACTION_STEP, SerialActionStepEventCallback);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_GAME_OVER, CombatGameOver);
        APIGame.eventManager.Register(EventNotifyType.RESET_COMBAT_SERIALACTION, ResetCombatSerial);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_BIG_SKILL, ShowBigSkill);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_PASSIVE_SKILL, ShowPassiveSkillEffect);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_START_COMBATUI_ANIMATION, StartCombatAnimation);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_END_COMBATUI_ANIMATION, EndCombatAnimation);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_IGNOR_TOUCH, IgnorTouch);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_AUTO_STATUS, SetAutoStatus);

        APIGame.eventManager.Register(EventNotifyType.COMBAT_ENDLESS_CAN_SUMMON, EndlessCanSummon);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_UPDATE_ENDLESS_BOSS, UpdateBossStatus);

        APIGame.eventManager.Register(EventNotifyType.COMBAT_ENDLESS_SHOW_SELECT_BOTTOM, ShowEndlessSelectBottom);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_DROPING_CARD, DroppingCard);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_DROPING_GOLD, DroppingGold);

        APIGame.eventManager.Register(EventNotifyType.COMBAT_INTERACTABLE_BUTTON, SetButtonInteractable);
        APIGame.eventManager.Register(EventNotifyType.HERO_INFO_IS_ON, SetHeroInfoStatus);
        APIGame.eventManager.Register(EventNotifyType.HERO_INFO_INTERACTABLE, SetHeroInfoInteractable);

        APIGame.eventManager.Register(EventNotifyType.LADDER_SYNC_THINKTIME, LadderSyncThinktime);
        APIGame.eventManager.Register(EventNotifyType.LADDER_STOP_OR_START_THINKTIME, StopOrStarThinkTime);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_SET_SELFROUND_STATUS, SetSelfRoundStatus);
        APIGame.eventManager.Register(EventNotifyType.LADDER_PLAYER_INFO, LadderPlayerInfo);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_INIT_LADDER_TIMEOUT, InitLadderTimeCount);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_SYNC_SERIALACTION_ENGRY, SyncSerialActionEngry);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_CAN_USE_BIG_SKILL, NotifyCanUseSkillCallback);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_USE_BIG_SKILL_EFFECT, NotifyUseEffectCallback);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_CLEAR_ULT_PREPARE_ACTIVE, ClearUltEffect);

        APIGame.eventManager.Register(EventNotifyType.COMBAT_INTERACTABLE_SERIALATION_HERO, SetHeroButtonInteractable);

        APIGame.eventManager.Register(EventNotifyType.COMBAT_LADDER_SEND_EMITION, LadderSendEmotion);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_LADDER_SHOW_POLL_EMOTION, ShowPollEmotion);

        UIEventTrigger.Get(testPasswordButton).onClick = OnTestPasswordButtonClick;
        UIEventTrigger.Get(password1).onClick = OnTestPassword1Click;
        UIEventTrigger.Get(password2).onClick = OnTestPassword2Click;

        UIEventTrigger.Get(uiComponents.buttons[0]).onClick = OnClick;
        UIEventTrigger.Get(uiComponents.buttons[1]).onClick = OnClick;
        UIEventTrigger.Get(uiComponents.buttons[2]).onClick = OnSettingClick;
        UIEventTrigger.Get(uiComponents.buttons[3]).onClick = OnClick;
        UIEventTrigger.Get(uiComponents.toggles[0]).onClick = OnClick;

        UIEventTrigger.Get(_summon).onClick = OnSummonClick;

        UIEventTrigger.Get(_heroInfo).onClick = OnHeroInfoClick;
        UIEventTrigger.Get(_endLessAward).onClick = OnEndLessAwardClick;
        UIEventTrigger.Get(_selfInfo).onClick = this.ClickMyInfo;
        UIEventTrigger.Get(_otherInfo).onClick = this.ClickOtherInfo;

        UIEventTrigger.Get(_tipsButton).onClick = OnClickTips;

        UIEventTrigger.Get(_ultButton).onClick = OnUltButtonClick;

        UIEventTrigger.Get(_supportButton).onClick = OnSupportButtonClick;

        UIEventTrigger.Get(_emotionToggle).onClick = OnEmotionButtonClick;
        UIEventTrigger.Get(_emotionLockToggle).onClick = OnEmotionLockButtonClick;

        UIEventTrigger.Get(_emotionMask.gameObject).onClick = OnEmotionMaskClick;


        // Both timeout info buttons show the same localized tip beside the button that was
        // pressed.
        UIEventTrigger.Get(_selfTimeoutInfo).onClick = p =>
        {
            TipsManager.TipsData tipsData = new TipsManager.TipsData()
            {
                trigger = _selfTimeoutInfo.gameObject,
                direction = TipsDirection.HORIZONTAL,
                data = APIGame.LOC_TEXT("COMBAT_VIEW_019")
            };
            APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
        };

        UIEventTrigger.Get(_otherTimeoutInfo).onClick = p =>
        {
            TipsManager.TipsData tipsData = new TipsManager.TipsData()
            {
                trigger = _otherTimeoutInfo.gameObject,
                direction = TipsDirection.HORIZONTAL,
                data = APIGame.LOC_TEXT("COMBAT_VIEW_019")
            };
            APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
        };

        // buttons[10] cancels a pending summon in CombatLogic.
        UIEventTrigger.Get(uiComponents.buttons[10]).onClick = obj =>
        {
            SingletonBase<CombatLogic>.GetInstance().CancelSummonHero();
        };

        // A long press on the ultimate button shows the tip for _currentSkill, which
        // NotifyCanUseSkillCallback sets. Releasing the button hides the tip.
        UIEventTrigger.Get(_ultButton).onLongClick = go =>
        {
            TipsManager.TipsData tipsData = new TipsManager.TipsData()
            {
                trigger = go,
                data = _currentSkill,
                direction = TipsDirection.HORIZONTAL
            };
            APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
        };

        UIEventTrigger.Get(_ultButton).onUp = go =>
        {
            APIGame.viewManager.HideView<TipsClickView>();
        };

        // Long-press tips for the wait button are not bound for chapter type 10. The defense and
        // auto tips below are bound for every type.
        if (_combatLogic.ChapterType() != 10)//兼容洗练
        {
            UIEventTrigger.Get(uiComponents.buttons[0]).onLongClick = go =>
            {
                TipsManager.TipsData tipsData = new TipsManager.TipsData()
                {
                    trigger = go,
                    data = APIGame.LOC_TEXT("COMBAT_TIP_WAIT"),
                    direction = TipsDirection.HORIZONTAL
                };
                APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
            };

            UIEventTrigger.Get(uiComponents.buttons[0]).onUp = go =>
            {
                APIGame.viewManager.HideView<TipsClickView>();
            };
        }


        UIEventTrigger.Get(uiComponents.buttons[1]).onLongClick = go =>
        {
            TipsManager.TipsData tipsData = new TipsManager.TipsData()
            {
                trigger = go,
                data = APIGame.LOC_TEXT("COMBAT_TIP_DEFENSE"),
                direction = TipsDirection.HORIZONTAL
            };
            APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
        };

        UIEventTrigger.Get(uiComponents.buttons[1]).onUp = go =>
        {
            APIGame.viewManager.HideView<TipsClickView>();
        };

        // A long press sets autoLongClick, so the matching release can tell it apart from a plain
        // tap.
        UIEventTrigger.Get(uiComponents.toggles[0]).onLongClick = go =>
        {
            autoLongClick = true;
            TipsManager.TipsData tipsData = new TipsManager.TipsData()
            {
                trigger = go,
                data = APIGame.LOC_TEXT("COMBAT_TIP_AUTO"),
                direction = TipsDirection.HORIZONTAL
            };
            APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
        };

        // After a long press, the release inverts the toggle's isOn once, hides the tip and clears
        // the flag. A release after an ordinary tap changes nothing here.
        UIEventTrigger.Get(uiComponents.toggles[0]).onUp = go =>
        {
            if (autoLongClick)
            {
                uiComponents.toggles[0].isOn = !uiComponents.toggles[0].isOn;
                APIGame.viewManager.HideView<TipsClickView>();
                autoLongClick = false;
            }
        };

        UIEventTrigger.Get(_expeditionInfoBtn).onClick = ExpeditionInfoClick;

        base.AddListener();
    }

    /// <summary>
    /// Opening the player's own tip removes this panel's click handler, so it cannot fire again
    /// while the tip is up, and re-arms the opponent's. Update restores both after a mouse release
    /// once no tip view is active.
    /// </summary>
    void ClickMyInfo(GameObject _go)
    {
        UIEventTrigger.Get(_selfInfo).onClick = null;
        UIEventTrigger.Get(_otherInfo).onClick = ClickOtherInfo;
        TipsManager.TipsData tipsData = new TipsManager.TipsData()
        {
            trigger = _selfInfo,
            data = _selfActor,
            direction = TipsDirection.HORIZONTAL
        };
        APIGame.tipsManager.ShowTips<LadderPlayerTipsView>(tipsData);
    }

    /// <summary>
    /// Mirror of ClickMyInfo for the opponent's panel and _otherActor.
    /// </summary>
    void ClickOtherInfo(GameObject _go)
    {
        UIEventTrigger.Get(_otherInfo).onClick = null;
        UIEventTrigger.Get(_selfInfo).onClick = ClickMyInfo;
        TipsManager.TipsData tipsData = new TipsManager.TipsData()
        {
            trigger = _otherInfo,
            data = _otherActor,
            direction = TipsDirection.HORIZONTAL
        };
        APIGame.tipsManager.ShowTips<LadderPlayerTipsView>(tipsData);
    }

    /// <summary>
    /// Payload must be a bool. It enables or disables wait, defense, auto, summon and hero info
    /// together. The summon bubble can appear only when enabling, and OnShowSummonBubble still
    /// applies its chapter rules.
    /// </summary>
    private void SetButtonInteractable(object data)
    {
        bool flag = (bool)data;
        uiComponents.buttons[0].interactable = flag;
        uiComponents.buttons[1].interactable = flag;
        uiComponents.toggles[0].interactable = flag;
        uiComponents.toggles[1].interactable = flag;
        OnShowSummonBubble(flag);

        _heroInfo.interactable = flag;
    }

    /// <summary>
    /// Slides the lower groups, the left-top group, objs[16] and the right-top area to 0 over 0.25
    /// s from where RefreshData parked them. Types 5 and 9 also bring in the header and the emotion
    /// toggle.
    /// </summary>
    private void StartCombatAnimation(object data)
    {
        float t = 0.25f;
        uiComponents.objs[0].GetComponent<RectTransform>().DOAnchorPosY(0, t);
        uiComponents.objs[1].GetComponent<RectTransform>().DOAnchorPosY(0, t);
        uiComponents.objs[2].GetComponent<RectTransform>().DOAnchorPosY(0, t);
        uiComponents.objs[16].GetComponent<RectTransform>().DOAnchorPosX(0, t);
        _rightTop.GetComponent<RectTransform>().DOAnchorPosY(0, t);

        if (_site.GetBelongChapter().type == 5 || _site.GetBelongChapter().type == 9)
        {
            _ladderTop.GetComponent<RectTransform>().DOAnchorPosY(0, t);
            _emotionToggle.GetComponent<RectTransform>().DOAnchorPosX(63, t);
        }

        // buttons[11] is hidden once the battle's entry animation starts.
        var button = uiComponents.buttons[11];
        button.gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes the battle's child windows that are open (hero info, settings, boss chooser,
    /// emotions, misoperation popup). Each is checked for existence and activity before closing.
    /// </summary>
    private void EndCombatAnimation(object data)
    {
        MercenaryInfoView mercenaryInfoView = APIGame.viewManager.GetView<MercenaryInfoView>();
        if (mercenaryInfoView != null && mercenaryInfoView.gameObject.activeSelf)
        {
            mercenaryInfoView.Close(null);
        }

        CombatSetingView combatSetingView = APIGame.viewManager.GetView<CombatSetingView>();
        if (combatSetingView != null && combatSetingView.gameObject.activeSelf)
        {
            combatSetingView.Close(null);
        }

        EndlessWarChooseHeroView endlessWarChooseHeroView = APIGame.viewManager.GetView<EndlessWarChooseHeroView>();
        if (endlessWarChooseHeroView != null && endlessWarChooseHeroView.gameObject.activeSelf)
        {
            endlessWarChooseHeroView.Close(null);
        }

        EmotionView emotionView = APIGame.viewManager.GetView<EmotionView>();
        if (emotionView != null && emotionView.gameObject.activeSelf)
        {
            emotionView.Close(null);
        }

        MisoperationSmallWindowView misoperationSmallWindowView = APIGame.viewManager.GetView<MisoperationSmallWindowView>();
        if (misoperationSmallWindowView != null && misoperationSmallWindowView.gameObject.activeSelf)
        {
            misoperationSmallWindowView.ForceClose();
        }

        // Returns every group to the positions RefreshData parked them at, over 0.25 s.
        float t = 0.25f;
        uiComponents.objs[0].GetComponent<RectTransform>().DOAnchorPosY(-402, t);
        uiComponents.objs[1].GetComponent<RectTransform>().DOAnchorPosY(-280, t);
        uiComponents.objs[2].GetComponent<RectTransform>().DOAnchorPosY(100, t);
        uiComponents.objs[16].GetComponent<RectTransform>().DOAnchorPosX(100, t);
        _rightTop.GetComponent<RectTransform>().DOAnchorPosY(180, t);

        if (_site.GetBelongChapter().type == 5 || _site.GetBelongChapter().type == 9)
        {
            _ladderTop.GetComponent<RectTransform>().DOAnchorPosY(150, t);
            _emotionToggle.GetComponent<RectTransform>().DOAnchorPosX(-200, t);
        }
    }

    /// <summary>
    /// Tells CombatLogic that the strip has finished its current step, passing an empty string.
    /// </summary>
    private void EndSerialAction()
    { 
        SingletonBase<CombatLogic>.GetInstance().EndSerial(string.Empty);
    }

    /// <summary>
    /// Destroys every live row and empties the map. Null entries, which CreateSequenceObject
    /// returns for unknown types, and rows whose object is gone are skipped.
    /// </summary>
    private void ResetData()
    {
        foreach (KeyValuePair<string, SequenceObject> obj in _seqDic)
        {
            if (obj.Value != null && obj.Value.gameObject != null)
            {
                obj.Value.Destory();
            }
        }
        _seqDic.Clear();
    }

    /// <summary>
    /// Turns auto and hero info off and clears the strip.
    /// </summary>
    private void CombatGameOver(object obj)
    {
        uiComponents.toggles[0].isOn = false;
        _heroInfo.isOn = false;
        ResetData();
    }

    /// <summary>
    /// Besides clearing the rows, cancels the pending end-of-step timeout and stops any running
    /// move coroutine, so neither acts on rows that were just destroyed.
    /// </summary>
    private void ResetCombatSerial(object obj)
    {
        ResetData();
        Utils.ClearTimeout(endSerialAction);
        if (moveAnimationCoroutine != null)
        {
            StopCoroutine(moveAnimationCoroutine);
        }
    }

    /// <summary>
    /// Builds the strip from the full element list in turn order; each list index becomes that
    /// row's pos. EndSerialAction is called right away, without the timeout that step events use.
    /// </summary>
    private void SerialActionInitEventCallback(object obj)
    {
        ResetData();
        List<CombatSerialElementVO> actors = obj as List<CombatSerialElementVO>;
        // Content width is count * 89, e.g. 8 elements give 712.
        _rectContent.sizeDelta = new Vector2(actors.Count * _contentCellWidth, 0);
        ResetScrollRectPos();
        SequenceObject seq = null;
        for (int i = 0; i < actors.Count; ++i)
        {
            seq = CreateSequenceObject(actors[i], i);
            // Dictionary.Add throws on a repeated key, so each type/id pair may appear only once
            // in the list.
            _seqDic.Add(actors[i].type + "_" + actors[i].id, seq);
        }
        EndSerialAction();
    }

    /// <summary>
    /// Redraws the head and AP beads of every hero row whose element id equals the int payload.
    /// </summary>
    private void HandleResetSequenceHead(object obj)
    {
        int id = (int)obj;
        foreach (KeyValuePair<string, SequenceObject> pair in _seqDic)
        {
            if (pair.Value is HeroSequence && id == pair.Value.combatSerialElementVo.id)
            {
                pair.Value.ResetHead();
            }
        }
    }

    /// <summary>
    /// Applies a step list. The moves begin on the next frame in StartMoveAnimation, and
    /// EndSerialAction fires 0.3 s later (_duration + 0.2) through Utils.SetTimeout. The coroutine
    /// and timeout handles are stored so ResetCombatSerial can cancel both.
    /// </summary>
    private void SerialActionStepEventCallback(object obj)
    {
        ResetScrollRectPos();
        List<CombatSerialActionUnitVO> serialActionUnit = obj as List<CombatSerialActionUnitVO>;
        moveAnimationCoroutine = StartCoroutine(StartMoveAnimation(serialActionUnit));
        endSerialAction = Utils.SetTimeout(EndSerialAction, _duration + 0.2f);
    }

    /// <summary>
    /// The units are applied in list order, each looked up by its u element's type and id. A unit
    /// whose row is not in the map is passed on as null.
    /// </summary>
    private IEnumerator StartMoveAnimation(List<CombatSerialActionUnitVO> serialActionUnit)
    {
        // Yielding 0 delays the whole step by one frame.
        yield return 0;
        for (int i = 0; i < serialActionUnit.Count; i++)
        {
            CombatSerialActionUnitVO combatSerialActionUnitVo = serialActionUnit[i];
            HandleAnimationByVo(SafeGetSequenceObject(combatSerialActionUnitVo.u.type + "_" + combatSerialActionUnitVo.u.id), combatSerialActionUnitVo);
        }
    }

    /// <summary>
    /// Chooses one animation per unit, checking in this order. JOIN creates a row; n == 0 sends a
    /// hero or round row to the front (a hero with DEAD dies instead); DEAD removes a row; o == 0
    /// goes to the back when n &gt; 5 and is inserted otherwise; MOVE slides within the strip;
    /// anything else is inserted.
    /// </summary>
    private void HandleAnimationByVo(SequenceObject sequenceObject, CombatSerialActionUnitVO combatSerialActionUnitVo)
    {
        if (sequenceObject != null)
        {
            // pos is updated before any animation starts, so later checks such as pos == 0 in the
            // ultimate handlers see the new order.
            sequenceObject.pos = combatSerialActionUnitVo.n;
        }

        // JOIN is tested before sequenceObject is used, so it works when no row exists yet. Its
        // key must not already be in _seqDic.
        if (combatSerialActionUnitVo.b == CombatSerialType.JOIN)
        {
            SequenceObject seq = CreateSequenceObject(combatSerialActionUnitVo.u, combatSerialActionUnitVo.n);
            _seqDic.Add(combatSerialActionUnitVo.u.type + "_" + combatSerialActionUnitVo.u.id, seq);
            if (combatSerialActionUnitVo.n == 0)
            {
                this.HeroMoveToFirstAnimation(seq);
            }
            else
            {
                this.JoinAnimation(seq.rectTransform, combatSerialActionUnitVo.n);
            }
            
        }
        else if (combatSerialActionUnitVo.n == 0)
        {
            // A u type of 1 is handled as a hero row. Any other type at the front is treated as a
            // round row, and its id becomes the round number in the label: id 3 gives the
            // COMBAT_ROUND text followed by " 3".
            if (combatSerialActionUnitVo.u.type == 1)
            {
                if (combatSerialActionUnitVo.b == CombatSerialType.DEAD)
                {
                    HeroDeadAnimation(sequenceObject);
                }
                else
                {
                    HeroMoveToFirstAnimation(sequenceObject);
                }
            }
            else
            {
                uiComponents.texts[0].text = APIGame.LOC_TEXT("COMBAT_ROUND") + " " + combatSerialActionUnitVo.u.id;
                RoundMoveToFirstAnimation(sequenceObject);
            }
        }
        else if (combatSerialActionUnitVo.b == CombatSerialType.DEAD)
        {
            HeroDeadAnimation(sequenceObject);
        }
        else if (combatSerialActionUnitVo.o == 0)
        {
            // These branches dereference sequenceObject, so the unit's row must already be in
            // _seqDic.
            if (combatSerialActionUnitVo.n > 5)
                HeroMoveToLastAnimation(sequenceObject.rectTransform, combatSerialActionUnitVo.n);
            else
                HeroInsertAnimation(sequenceObject.rectTransform, combatSerialActionUnitVo.n);
        }
        else if (combatSerialActionUnitVo.b == CombatSerialType.MOVE)
        {
            HeroMoveAnimation(sequenceObject.rectTransform, combatSerialActionUnitVo.n);
        }
        else
        {
            HeroInsertAnimation(sequenceObject.rectTransform, combatSerialActionUnitVo.n);
        }
    }

    /// <summary>
    /// TryGetValue leaves seq null when the key is absent, so callers get null rather than an
    /// exception.
    /// </summary>
    private SequenceObject SafeGetSequenceObject(string key)
    {
        SequenceObject seq = null;
        _seqDic.TryGetValue(key, out seq);
        return seq;
    }

    /// <summary>
    /// Sets the speed button's interactable flag from a bool payload.
    /// </summary>
    private void EventNotifyCallback(object obj)
    {
        uiComponents.buttons[3].interactable = (bool)obj;
    }

    /// <summary>
    /// Reverses AddListener for the events and click handlers. The long-press and release handlers,
    /// the SuperFunction subscription and the recording binding made in Init stay in place. It ends
    /// by stopping the expedition tick, which also resets that label.
    /// </summary>
    public override void RemoveListener()
    {
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_SERIALACTION_INIT, SerialActionInitEventCallback);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_SERIALACTION_STEP, SerialActionStepEventCallback);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_SERIALACTION_RESETHEAD, HandleResetSequenceHead);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_GAME_OVER, CombatGameOver);
        APIGame.eventManager.UnRegister(EventNotifyType.RESET_COMBAT_SERIALACTION, ResetCombatSerial);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_BIG_SKILL, ShowBigSkill);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_PASSIVE_SKILL, ShowPassiveSkillEffect);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_START_COMBATUI_ANIMATION, StartCombatAnimation);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_END_COMBATUI_ANIMATION, EndCombatAnimation);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_IGNOR_TOUCH, IgnorTouch);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_AUTO_STATUS, SetAutoStatus);

        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_ENDLESS_CAN_SUMMON, EndlessCanSummon);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_UPDATE_ENDLESS_BOSS, UpdateBossStatus);

        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_ENDLESS_SHOW_SELECT_BOTTOM, ShowEndlessSelectBottom);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_DROPING_CARD, DroppingCard);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_DROPING_GOLD, DroppingGold);

        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_INTERACTABLE_BUTTON, SetButtonInteractable);
        APIGame.eventManager.UnRegister(EventNotifyType.HERO_INFO_IS_ON, SetHeroInfoStatus);
        APIGame.eventManager.UnRegister(EventNotifyType.HERO_INFO_INTERACTABLE, SetHeroInfoInteractable);

        APIGame.eventManager.UnRegister(EventNotifyType.LADDER_SYNC_THINKTIME, LadderSyncThinktime);
        APIGame.eventManager.UnRegister(EventNotifyType.LADDER_STOP_OR_START_THINKTIME, StopOrStarThinkTime);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_SET_SELFROUND_STATUS, SetSelfRoundStatus);
        APIGame.eventManager.UnRegister(EventNotifyType.LADDER_PLAYER_INFO, LadderPlayerInfo);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_INIT_LADDER_TIMEOUT, InitLadderTimeCount);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_SYNC_SERIALACTION_ENGRY, SyncSerialActionEngry);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_CAN_USE_BIG_SKILL, NotifyCanUseSkillCallback);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_USE_BIG_SKILL_EFFECT, NotifyUseEffectCallback);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_CLEAR_ULT_PREPARE_ACTIVE, ClearUltEffect);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_INTERACTABLE_SERIALATION_HERO, SetHeroButtonInteractable);

        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_LADDER_SEND_EMITION, LadderSendEmotion);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_LADDER_SHOW_POLL_EMOTION, ShowPollEmotion);

        UIEventTrigger.Get(testPasswordButton).onClick = null;
        UIEventTrigger.Get(password1).onClick = null;
        UIEventTrigger.Get(password2).onClick = null;

        UIEventTrigger.Get(uiComponents.buttons[0]).onClick = null;
        UIEventTrigger.Get(uiComponents.buttons[1]).onClick = null;
        UIEventTrigger.Get(uiComponents.buttons[2]).onClick = null;
        UIEventTrigger.Get(uiComponents.buttons[3]).onClick = null;
        UIEventTrigger.Get(uiComponents.toggles[0]).onClick = null;

        UIEventTrigger.Get(_summon).onClick = null;

        UIEventTrigger.Get(_heroInfo).onClick = null;

        UIEventTrigger.Get(_endLessAward).onClick = null;
        UIEventTrigger.Get(_selfInfo).onClick = null;
        UIEventTrigger.Get(_otherInfo).onClick = null;


        UIEventTrigger.Get(_tipsButton).onClick = null;

        UIEventTrigger.Get(_ultButton).onClick = null;

        UIEventTrigger.Get(_supportButton).onClick = null;

        UIEventTrigger.Get(_emotionToggle).onClick = null;
        UIEventTrigger.Get(_emotionLockToggle).onClick = null;

        UIEventTrigger.Get(_emotionMask.gameObject).onClick = null;

        UIEventTrigger.Get(_selfTimeoutInfo).onClick = null;
        UIEventTrigger.Get(_otherTimeoutInfo).onClick = null;

        UIEventTrigger.Get(uiComponents.buttons[10]).onClick = null;

        UIEventTrigger.Get(_expeditionInfoBtn).onClick = null;

        base.RemoveListener();

        StopExpeditionTimer();
    }

    /// <summary>
    /// Maps the Wait, Defense, Auto, Ult and Emotion input buttons to simulated clicks on the
    /// matching controls. The else-if chain sends at most one click per frame.
    /// </summary>
    private void Update()
    {
        //防止SimulateClick方法调用过于频繁，导致系统分配过多ray对象，占用内存
        if (Input.GetButtonUp("Wait"))
        {
            SimulateClick.Click(APIGame.viewManager.CanvasFrontGraphicRaycaster, APIGame.viewManager.FrontUICamera, uiComponents.buttons[0]);
        }
        else if (Input.GetButtonUp("Defense"))
        {
            SimulateClick.Click(APIGame.viewManager.CanvasFrontGraphicRaycaster, APIGame.viewManager.FrontUICamera, uiComponents.buttons[1]);
        }
        else if (Input.GetButtonUp("Auto"))
        {
            SimulateClick.Click(APIGame.viewManager.CanvasFrontGraphicRaycaster, APIGame.viewManager.FrontUICamera, uiComponents.toggles[0]);
        }
        else if (Input.GetButtonUp("Ult"))
        {
            SimulateClick.Click(APIGame.viewManager.CanvasFrontGraphicRaycaster, APIGame.viewManager.FrontUICamera, _ultButton);
        }
        else if (Input.GetButtonUp("Emotion"))
        {
            SimulateClick.Click(APIGame.viewManager.CanvasFrontGraphicRaycaster, APIGame.viewManager.FrontUICamera, _emotionToggle);
        }


        // A mouse press removes any player tip. A release re-arms both info-panel clicks once no
        // LadderPlayerTipsView is active.
        if (Input.GetMouseButtonDown(0))
        {
            APIGame.tipsManager.RemoveTips<LadderPlayerTipsView>();
            APIGame.viewManager.HideView<LadderPlayerTipsView>();
        }
        else if(Input.GetMouseButtonUp(0))
        {
            LadderPlayerTipsView view = APIGame.viewManager.GetView<LadderPlayerTipsView>();
            if (view == null || (view != null && !view.isActiveAndEnabled))
            {
                UIEventTrigger.Get(_selfInfo).onClick = ClickMyInfo;
                UIEventTrigger.Get(_otherInfo).onClick = ClickOtherInfo;
            }
        }
    }

    /// <summary>
    /// Ignored once the game is over. Buttons 0, 1 and 3 call CombatLogic.OnClick with the same
    /// index. The settings button (2) does nothing here because it has its own handler, and the
    /// auto toggle passes its current isOn.
    /// </summary>
    public void OnClick(GameObject obj)
    {
        if (_combatLogic.isGameOver)
        {
            return;
        }

        if (uiComponents.buttons[0].gameObject == obj)
        {
            _combatLogic.OnClick(0);
        }
        else if (uiComponents.buttons[1].gameObject == obj)
        {
            _combatLogic.OnClick(1);
        }
        else if (uiComponents.buttons[2].gameObject == obj)
        {
        }
        else if (uiComponents.buttons[3].gameObject == obj)
        {
            // After CombatLogic changes speed, the sprite is refreshed and the new speed is saved
            // under the per-actor key that RefreshData reads.
            _combatLogic.OnClick(3);
            _combatLogic.SetSpeedSprite(_speedImg);
            PlayerPrefs.SetInt("PREFS_KEY_COMBAT_TIMESCALE" + GameData.actorId, (byte)_combatLogic._timeSpeed);
        }
        else if (uiComponents.toggles[0].gameObject == obj)
        {
            _combatLogic.OnClickAuto(uiComponents.toggles[0].isOn);
        }
    }

    /// <summary>
    /// Picks a hotkey tip text for the control under the pointer, using COMBAT_HOTKEY_005 for any
    /// control not listed, and shows it with vertical placement.
    /// </summary>
    public void ButtonOnEnter(GameObject _go)
    {

        TipsManager.TipsData tipsData = new TipsManager.TipsData();

        if (uiComponents.buttons[0].gameObject == _go)
        {
            tipsData.data = APIGame.LOC_TEXT("COMBAT_HOTKEY_000");
        }
        else if (uiComponents.buttons[1].gameObject == _go)
        {
            tipsData.data = APIGame.LOC_TEXT("COMBAT_HOTKEY_001");
        }
        else if (uiComponents.buttons[2].gameObject == _go)
        {
            tipsData.data = APIGame.LOC_TEXT("COMBAT_HOTKEY_002");
        }
        else if (uiComponents.toggles[0].gameObject == _go)
        {
            tipsData.data = APIGame.LOC_TEXT("COMBAT_HOTKEY_003");
        }
        else if (_ultButton.gameObject == _go)
        {
            tipsData.data = APIGame.LOC_TEXT("COMBAT_HOTKEY_004");
        }
        else
        {
            tipsData.data = APIGame.LOC_TEXT("COMBAT_HOTKEY_005");
        }

        tipsData.trigger = _go;
        tipsData.direction = TipsDirection.VERTICAL;

        APIGame.tipsManager.ShowTips<HotkeyTipView>(tipsData);
    }

    /// <summary>
    /// Removes whatever tip is showing, regardless of which control the pointer left.
    /// </summary>
    public void ButtonOnExit(GameObject _go)
    {
        APIGame.tipsManager.RemoveTips();
    }

    /// <summary>
    /// Opens the settings window through the combat module, passing this view's data.
    /// </summary>
    public void ShowSetting()
    {
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_Seting_show", data);
    }

    /// <summary>
    /// The back key closes the settings window if it is open. Otherwise it opens the window unless
    /// the site hides settings. Replays always allow it.
    /// </summary>
    public override void OnBackKeyHandler()
    {
        CombatSetingView tipsView = APIGame.viewManager.GetView<CombatSetingView>();
        if (tipsView && tipsView.gameObject.activeSelf)
        {
            tipsView.Close();
        }
        else
        {
            string[] hiddenComponent = _site.hiddenComponent;
            bool isShowSetButton = true;
            for (int i = 0; i < hiddenComponent.Length; i++)
            {
                if (Settings_str.Equals(hiddenComponent[i]))
                {
                    isShowSetButton = false;
                    break;
                }
            }

            if (SingletonBase<CombatLogic>.GetInstance().IsReplay)
            {
                isShowSetButton = true;
            }

            if (isShowSetButton)
            {
                ShowSetting();
            }
        }
    }

    public void OnSettingClick(GameObject obj)
    {
        ShowSetting();
    }

    /// <summary>
    /// A null payload switches summoning off entirely and closes an open boss chooser. A list
    /// payload switches it on when the list is non-empty. An empty list, or a payload of another
    /// type, leaves _canSummon as it was but still refreshes the effect, toggle and bubble from it.
    /// </summary>
    public void EndlessCanSummon(object data)
    {
        if (data == null)
        {
            _canSummon = false;
            _summon.isOn = false;
            _endLessEffect.SetActive(_canSummon);
            _summon.gameObject.SetActive(_canSummon);
            _endlessBottomBG.gameObject.SetActive(_canSummon);
            OnShowSummonBubble(_canSummon);
            EndlessWarChooseHeroView tipsView = APIGame.viewManager.GetView<EndlessWarChooseHeroView>();
            if (tipsView != null && tipsView.gameObject.activeSelf)
            {
                tipsView.Close();
            }
        }
        else
        {
            if (data is List<Tuple<CombatInitReserveRoleVO, bool>>)
            {
                _summonReserveMembers = data as List<Tuple<CombatInitReserveRoleVO, bool>>;
                if (_summonReserveMembers.Count > 0)
                {
                    _canSummon = true;
                    _summon.isOn = true;
                }
            }
            _endLessEffect.SetActive(_canSummon);
            _summon.gameObject.SetActive(_canSummon);
            OnShowSummonBubble(_canSummon);
        }
    }

    /// <summary>
    /// The toggle is forced to match _canSummon, so tapping it while summoning is unavailable turns
    /// it back off.
    /// </summary>
    public void OnSummonClick(GameObject obj)
    {
        if (_canSummon)
        {
            _summon.isOn = true;
            OnShowSummonBubble(true);
            APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_EndlessBoss_show", _summonReserveMembers);
        }
        else
        {
            _summon.isOn = false;
            OnShowSummonBubble(false);
        }
    }

    /// <summary>
    /// Hiding always works. Showing happens only for type 4 chapters with sn up to 3, or type 5
    /// chapters while the ladder score is at most 100, and each show restarts the summonappear
    /// animation.
    /// </summary>
    public void OnShowSummonBubble(bool show)
    {
        if (show == false)
        {
            _summonBubble.gameObject.SetActive(false);
        }
        else
        {
            if (_site.GetBelongChapter().type == 4 && _site.GetBelongChapter().sn <= 3)
            {
                _summonBubble.gameObject.SetActive(show);
                _summonBubble.gameObject.GetComponent<Animator>().CrossFade("summonappear", 0f);
            }

            if (_site.GetBelongChapter().type == 5 && APIGame.viewModelManager.ladderActivatedViewModel.GetLadderScore() <= 100)
            {
                _summonBubble.gameObject.SetActive(show);
                _summonBubble.gameObject.GetComponent<Animator>().CrossFade("summonappear", 0f);
            }
        }
    }

    /// <summary>
    /// Toggling on asks CombatLogic to show hero info during combat; toggling off resets it.
    /// </summary>
    public void OnHeroInfoClick(GameObject obj)
    {
        if (_heroInfo.isOn)
        {
            SingletonBase<CombatLogic>.GetInstance().CheckHeroInfoOnCombat();
        }
        else
        {
            SingletonBase<CombatLogic>.GetInstance().ResetHeroInfo();
        }
    }
    /// <summary>
    /// Payloads that are not bool are ignored, here and in SetHeroInfoInteractable.
    /// </summary>
    public void SetHeroInfoStatus(object data)
    {
        if (data is bool)
        {
           _heroInfo.isOn = (bool)data;
        }
    }

    public void SetHeroInfoInteractable(object data)
    {
        if (data is bool)
        {
            _heroInfo.interactable = (bool)data;
        }
    }

    /// <summary>
    /// Payload is a Tuple of the player's and the opponent's ActorInfoVO. Either may be null: the
    /// label then shows a fixed English name and the flag, head and title images keep their old
    /// sprites.
    /// </summary>
    public void LadderPlayerInfo(object data)
    {
        Tuple<ActorInfoVO, ActorInfoVO> _actors = data as Tuple<ActorInfoVO, ActorInfoVO>;
        _selfActor = _actors.First;
        _otherActor = _actors.Second;

        _selfName.text = _selfActor == null ? "Myself" : _selfActor.name;
        _selfName.StyleType = UITextStyleType.SystemCombat1;
        if (_selfActor != null)
        {
            UIUtils.SetSprite(_selfFlag, _selfActor.actorCountry.icon);
            Face selfFace = DataHelper.GetFace(_selfActor.face);
            UIUtils.SetSprite(_selfHeadImage, selfFace.resource.icon);
            UIUtils.SetSprite(_selfTitleImage, _selfActor.actorTitle.resource.icon);
        }

        _otherName.text = _otherActor == null ? "Other" : _otherActor.name;
        _otherName.StyleType = UITextStyleType.SystemCombat2;
        if (_otherActor != null)
        {
            UIUtils.SetSprite(_otherFlag, _otherActor.actorCountry.icon);
            Face otherFace = DataHelper.GetFace(_otherActor.face);
            UIUtils.SetSprite(_otherHeadImage, otherFace.resource.icon);
            UIUtils.SetSprite(_otherTitleImage, _otherActor.actorTitle.resource.icon);
        }

        _gameIdText.gameObject.SetActive(true);

        // The game id label shows LadderUtils.GAME_ID after the prefix; a replay overwrites it
        // with the replayed game's id below.
        _gameIdText.text = GameUtil.PreFixGameId() + LadderUtils.GAME_ID;

        // Replays hide the round backgrounds and show guild names, falling back to the
        // ARENA_TEXT_44 text when an actor has no guild. A guild icon is shown only when a guild
        // exists.
        if (SingletonBase<CombatLogic>.GetInstance().IsReplay)
        {
            _selfRoundBg.gameObject.SetActive(false);
            _otherRoundBg.gameObject.SetActive(false);

            _selfGuildName.gameObject.SetActive(true);

            if (_selfActor != null && _selfActor.guild != null)
            {
                _selfGuildIcon.gameObject.SetActive(true);
                UIUtils.SetSprite(_selfGuildIcon, _selfActor.GuildIcon.icon);
                _selfGuildName.text = _selfActor.guild.name;
            }
            else
            {
                _selfGuildName.text = APIGame.LOC_TEXT("ARENA_TEXT_44");
            }

            _otherGuildName.gameObject.SetActive(true);

            if (_otherActor != null && _otherActor.guild != null)
            {
                _otherGuildIcon.gameObject.SetActive(true);
                UIUtils.SetSprite(_otherGuildIcon, _otherActor.GuildIcon.icon);
                _otherGuildName.text = _otherActor.guild.name;
            }
            else
            {
                _otherGuildName.text = APIGame.LOC_TEXT("ARENA_TEXT_44");
            }

            _gameIdText.text = GameUtil.PreFixGameId() + SingletonBase<CombatLogic>.GetInstance().GetReplayCombatVo().gameId;
        }
    }

    /// <summary>
    /// Builds the endless award for the site and the kill count from the last UpdateBossStatus,
    /// then notifies the actor with ENDLESS_WAR_AWARD_CHANGED.
    /// </summary>
    public void OnEndLessAwardClick(GameObject obj)
    {
        Log.Debug("DieBossNum", _dieBossNum);

        int chapterId = _site.id;
        EndlessAwardChange awardVo = EndlessAwardChange.Transform(chapterId, _dieBossNum);
        GameData.actor.Notify("ENDLESS_WAR_AWARD_CHANGED", awardVo);
    }

    /// <summary>
    /// The select bottom and the endless effect alternate: true shows the bottom and hides the
    /// effect.
    /// </summary>
    public void ShowEndlessSelectBottom(object data)
    {
        if (data is bool)
        {
            _endlessBottomBG.gameObject.SetActive((bool)data);
            _endLessEffect.SetActive(!(bool)data);
        }        
    }

    private void DroppingGold(object data)
    {

    }

    /// <summary>
    /// Animates one dropped item: a 0.3 s jump to jumpPosition, a 0.8 s pause, then a 1 s
    /// Catmull-Rom path through controlPosition to the gold icon's world position. When it lands,
    /// the label shows _lootGoldNum, the item is destroyed, and the collect marker, if requested,
    /// stays up for 1 s.
    /// </summary>
    private void LootGoldDropMove(Vector3 jumpPosition, Vector3 endPosition, Vector3 controlPosition, Transform dropTF, int num, bool showCollect)
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(dropTF.DOMove(jumpPosition, 0.3f));
        sequence.AppendInterval(0.8f);
        sequence.Append(dropTF.DOPath(new Vector3[] { controlPosition, _lootGoldImage.transform.position }, 1f, PathType.CatmullRom, PathMode.Full3D));
        sequence.AppendCallback(() =>
        {
            if (showCollect)
            {
                _lootGoldCollect.gameObject.SetActive(true);
            }
            _collectGoldText.text = _lootGoldNum.ToString();
            Destroy(dropTF.gameObject);
        });
        sequence.AppendInterval(1f);
        sequence.AppendCallback(() =>
        {
            if (showCollect)
            {
                _lootGoldCollect.gameObject.SetActive(false);
            }

        });
    }

    private void DroppingCard(object data)
    {

    }

    /// <summary>
    /// Same timing as LootGoldDropMove, except the path ends at endPosition and the item grows to
    /// scale 40 while travelling.
    /// </summary>
    private void LootCardDropMove(Vector3 jumpPosition, Vector3 endPosition, Vector3 controlPosition, Transform dropTF, int num, bool showCollect)
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(dropTF.DOMove(jumpPosition, 0.3f));
        sequence.AppendInterval(0.8f);
        sequence.Append(dropTF.DOPath(new Vector3[] { controlPosition, endPosition },
            1f, PathType.CatmullRom, PathMode.Full3D));
        sequence.Join(dropTF.DOScale(new Vector3(40.0f, 40.0f, 40.0f), 1.0f));
        sequence.AppendCallback(() =>
        {
            if (showCollect)
            {
                _lootCardCollect.gameObject.SetActive(true);
            }
            _collectCardText.text = _lootCardNum.ToString();
            Destroy(dropTF.gameObject);
        });
        sequence.AppendInterval(1f);
        sequence.AppendCallback(() =>
        {
            if (showCollect)
            {
                _lootCardCollect.gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Scrolls the strip back to its left end before rows are built or moved.
    /// </summary>
    private void ResetScrollRectPos()
    {
        _leftDown.scrollRects[0].horizontalNormalizedPosition = 0;
    }

    /// <summary>
    /// HERO builds a hero row, type 2 a round row and type 3 a round-end row. Any other type
    /// returns null with no data set, and callers still store that null in _seqDic.
    /// </summary>
    private SequenceObject CreateSequenceObject(CombatSerialElementVO vo, int pos)
    {
        SequenceObject seq = null;
        if (vo.type == CombatSerialType.HERO)
        {
            seq = CreateHeroSequence(pos);
        }
        else if (vo.type == 2)
        {
            seq = CreateRoundSequence(pos);
        }
        else if (vo.type == 3)
        {
            seq = CreateRoundEndSequence(pos);
        }

        if (seq != null)
        {
            seq.SetData(vo);
        }

        return seq; 
    }

    /// <summary>
    /// pos 0 goes under the lower-left root at _firstPos and scale 1.5. Any other pos goes into the
    /// scroll content at x = 89 * (pos - 1) and scale 1, so pos 2 lands at x 89. The button is
    /// renamed with its pos.
    /// </summary>
    private HeroSequence CreateHeroSequence(int pos)
    {
        HeroSequence seq = new HeroSequence(_leftDown.objs[0],this);
        seq.uiComponents.buttons[0].gameObject.name = "HeroSequence" + pos;
        seq.gameObject.transform.SetParent(pos == 0 ? uiComponents.objs[1].transform : _content);
        seq.gameObject.transform.localScale = pos == 0 ? Vector3.one * _firstScale : Vector3.one;
        seq.gameObject.SetActive(true);
        seq.rectTransform.anchoredPosition = pos == 0 ? _firstPos : new Vector2(_contentCellWidth * (pos - 1), 0);
        seq.pos = pos;

        return seq;
    }

    /// <summary>
    /// Round rows always go into the content but still take _firstPos when pos is 0.
    /// </summary>
    private RoundSequence CreateRoundSequence(int pos)
    {
        RoundSequence seq = new RoundSequence(_leftDown.objs[1], this);
        seq.gameObject.transform.SetParent(_content);
        seq.gameObject.transform.localScale = Vector3.one;
        seq.gameObject.SetActive(true);
        seq.rectTransform.anchoredPosition = pos == 0 ? _firstPos : new Vector2(_contentCellWidth * (pos - 1), 0);
        seq.pos = pos;
        return seq;
    }

    /// <summary>
    /// Same placement rule as CreateRoundSequence, using the round-end template.
    /// </summary>
    private RoundEndSequence CreateRoundEndSequence(int pos)
    {
        RoundEndSequence seq = new RoundEndSequence(_leftDown.objs[2], this);
        seq.gameObject.transform.SetParent(_content);
        seq.gameObject.transform.localScale = Vector3.one;
        seq.gameObject.SetActive(true);
        seq.rectTransform.anchoredPosition = pos == 0 ? _firstPos : new Vector2(_contentCellWidth * (pos - 1), 0);
        seq.pos = pos;
        return seq;
    }

    /// <summary>
    /// Forwards the payload to every hero row. Each row compares it with its own element id, so
    /// only the matching row resyncs its beads.
    /// </summary>
    private void SyncSerialActionEngry(object data)
    {
        foreach (KeyValuePair<string, SequenceObject> pair in _seqDic)
        {
            HeroSequence heroSequence = pair.Value as HeroSequence;
            if (heroSequence != null)
            {
                heroSequence.SyncSerialActionEngry(data);
            }
        }
    }

    /// <summary>
    /// Ignored while CombatLogic has combat touch disabled. Index 4 selects the ultimate action.
    /// </summary>
    private void OnUltButtonClick(GameObject obj)
    {
        if (SingletonBase<CombatLogic>.GetInstance().IsCombatTouchEnable())
        {
            SingletonBase<CombatLogic>.GetInstance().OnClick(4);
        }
    }

    private void OnSupportButtonClick(GameObject obj)
    {
        UIUtils.ShowHelpShift(0);
    }

    /// <summary>
    /// The toggle's new state drives the rest. On shows the click mask, EmotionView and the lock
    /// toggle; off closes them. EmotionView must exist when switching off, because its Close is
    /// called directly.
    /// </summary>
    private void OnEmotionButtonClick(GameObject obj)
    {
        if (_emotionToggle.isOn)
        {
            _emotionMask.gameObject.SetActive(true);
            APIGame.viewManager.ShowView<EmotionView>(null);
            _emotionLockToggle.gameObject.SetActive(true);
        }
        else
        {
            _emotionMask.gameObject.SetActive(false);
            APIGame.viewManager.GetView<EmotionView>().Close(null);
            _emotionLockToggle.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs when the player sends an emotion. The picker closes and the toggle hides, the emotion
    /// plays on the player's side, the toggle returns after 3 s, and CombatLogic sends the emotion
    /// JSON-encoded with the actor and game ids.
    /// </summary>
    private void LadderSendEmotion(object obj)
    {
        _emotionToggle.isOn = false;
        _emotionToggle.gameObject.SetActive(false);
        _emotionMask.gameObject.SetActive(false);
        _emotionLockToggle.gameObject.SetActive(false);
        APIGame.viewManager.GetView<EmotionView>().Close(null);

        ShowEmotion(obj, _selfEmotionRoot.transform, true);

        Utils.SetTimeout(() =>
        {
            _emotionToggle.gameObject.SetActive(true);
        }, 3f);

        SingletonBase<CombatLogic>.GetInstance().LadderEmotion(GameData.actor.id, LadderUtils.GAME_ID, JSON.Encode(obj));
    }

    /// <summary>
    /// Opponent emotions play on the other side.
    /// </summary>
    private void ShowPollEmotion(object obj)
    {
        ShowEmotion(obj, _otherEmotionRoot.transform, false);
    }

    /// <summary>
    /// While the lock toggle is on, only the player's own emotions are shown. Animations load a
    /// container and then the animation inside it; phrases load a single text prefab. Each is
    /// destroyed 3 s after loading.
    /// </summary>
    private void ShowEmotion(object obj, Transform parent, bool isSelf = false)
    {
        if (_emotionLockToggle.isOn && !isSelf)
        {
            return;
        }

        if (obj is EmotionAnimation)
        {
            EmotionAnimation emotionAnimation = obj as EmotionAnimation;
            Action<GameObject> onContainerLoaded = container =>
            {
                container.transform.SetParent(parent, false);
                Action<GameObject> onAnimationLoaded = animationObject =>
                {
                    animationObject.transform.SetParent(container.transform, false);
                    Transform animationTransform = animationObject.transform;
                    Vector3 scale = animationTransform.localScale;
                    // The player's side forces a positive x scale and the opponent's side a
                    // negative one, whatever sign the prefab has, so the two sides face each
                    // other.
                    if (isSelf)
                    {
                        if (scale.x < 0)
                        {
                            scale.x = -scale.x;
                            animationTransform.localScale = scale;
                        }
                    }
                    else if (scale.x > 0)
                    {
                        scale.x = -scale.x;
                        animationTransform.localScale = scale;
                    }

                    APIGame.audioManager.PlaySoundFx(emotionAnimation.sound, emotionAnimation.sound, false, 0f);
                    Destroy(container, 3f);
                };
                GameObjectFactory.Instance.GetGameObject(emotionAnimation.resource.animation, onAnimationLoaded);
            };
            GameObjectFactory.Instance.GetGameObject("emotion_animation", onContainerLoaded);
        }
        else if (obj is EmotionPhrase)
        {
            // Both text children receive the phrase, and only the one for this side is shown.
            EmotionPhrase emotionPhrase = obj as EmotionPhrase;
            Action<GameObject> onPhraseLoaded = instance =>
            {
                instance.transform.SetParent(parent, false);
                UIText selfText = instance.transform.Find("selfText").GetComponent<UIText>();
                UIText otherText = instance.transform.Find("otherText").GetComponent<UIText>();
                selfText.text = emotionPhrase.text;
                otherText.text = emotionPhrase.text;
                if (isSelf)
                {
                    selfText.gameObject.SetActive(true);
                    otherText.gameObject.SetActive(false);
                }
                else
                {
                    selfText.gameObject.SetActive(false);
                    otherText.gameObject.SetActive(true);
                }
                Destroy(instance, 3f);
            };
            GameObjectFactory.Instance.GetGameObject("emotion_say_text", onPhraseLoaded);
        }
    }

    /// <summary>
    /// Tapping the mask closes the picker the same way switching the toggle off does.
    /// </summary>
    private void OnEmotionMaskClick(GameObject obj)
    {
        _emotionToggle.isOn = false;
        _emotionMask.gameObject.SetActive(false);
        _emotionLockToggle.gameObject.SetActive(false);
        APIGame.viewManager.GetView<EmotionView>().Close(null);
    }

    private void OnEmotionLockButtonClick(GameObject obj)
    {
    }

    /// <summary>
    /// A hero row calls this when pressed, so no other row's info button stays visible.
    /// </summary>
    public void HideAllHeroInfoButton()
    {
        foreach (KeyValuePair<string, SequenceObject> pair in _seqDic)
        {
            HeroSequence heroSequence = pair.Value as HeroSequence;
            if (heroSequence != null)
            {
                heroSequence.HideInfoButton();
            }
        }
    }

    /// <summary>
    /// Requires combat touch. A null payload hides the ultimate button. An int payload is a skill
    /// id: its icon goes on the button and the skill becomes _currentSkill for the long-press tip.
    /// The talk bubble is offered only when some hero row sits at pos 0, and SetTalkBubbleActive
    /// applies its own chapter limits.
    /// </summary>
    private void NotifyCanUseSkillCallback(object data)
    {
        if (!SingletonBase<CombatLogic>.GetInstance().IsCombatTouchEnable())
        {
            return;
        }

        bool canUse = true;
        if (data == null)
        {
            canUse = false;
        }
        else
        {
            int skillId = (int)data;
            Skill skill = DataHelper.GetSkill(skillId);
            _currentSkill = skill;
            UIUtils.SetSprite(_ultSkillImage, skill.resource.icon);
        }

        _ultButton.gameObject.SetActive(canUse);

        foreach (KeyValuePair<string, SequenceObject> pair in _seqDic)
        {
            HeroSequence heroSequence = pair.Value as HeroSequence;
            if (heroSequence != null && heroSequence.pos == 0)
            {
                if (canUse)
                {
                    SetTalkBubbleActive(true);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Bool payload: true shows the prepare effect and hides the talk bubble, false does the
    /// reverse.
    /// </summary>
    private void NotifyUseEffectCallback(object data)
    {
        if (!SingletonBase<CombatLogic>.GetInstance().IsCombatTouchEnable())
        {
            return;
        }

        bool isUse = (bool)data;
        SetTalkBubbleActive(!isUse);
        _ultPrepareGameObject.gameObject.SetActive(isUse);
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, this runs when touch is enabled, when it is the
    /// player's round in a type 5 chapter, or whenever the chapter type is 9. It then hides the
    /// ultimate controls and the bubble and forwards to the hero row at pos 0.
    /// </summary>
    private void ClearUltEffect(object data)
    {
        if (SingletonBase<CombatLogic>.GetInstance().IsCombatTouchEnable() || (_isSelfRound && SingletonBase<CombatLogic>.GetInstance().ChapterType() == 5 || SingletonBase<CombatLogic>.GetInstance().ChapterType() == 9))
        {
            _ultPrepareGameObject.gameObject.SetActive(false);
            _ultButton.gameObject.SetActive(false);
            SetTalkBubbleActive(false);

            foreach (KeyValuePair<string, SequenceObject> pair in _seqDic)
            {
                HeroSequence heroSequence = pair.Value as HeroSequence;
                if (heroSequence != null && heroSequence.pos == 0)
                {
                    heroSequence.ClearUltEffect(data);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Forwards the bool payload to every hero row's main button.
    /// </summary>
    private void SetHeroButtonInteractable(object data)
    {
        foreach (KeyValuePair<string, SequenceObject> pair in _seqDic)
        {
            HeroSequence heroSequence = pair.Value as HeroSequence;
            if (heroSequence != null)
            {
                heroSequence.SetHeroButtonInteractable(data);
            }
        }
    }

    /// <summary>
    /// Moves a row to the front. It is reparented under the lower-left root, then moves to
    /// _firstPos while scaling to 1.5 over _duration, and Refresh runs at the end. The row must be
    /// a HeroSequence, since the callback's cast result is used without a check.
    /// </summary>
    private void HeroMoveToFirstAnimation(SequenceObject sequenceObject)
    {
        RectTransform rect = sequenceObject.rectTransform;
        rect.transform.SetParent(uiComponents.objs[1].transform);

        Sequence sequence = DOTween.Sequence();
        sequence.Append(rect.DOAnchorPos(_firstPos, _duration));
        sequence.Join(rect.DOScale(1.5f, _duration));
        sequence.AppendCallback(() =>
        {
            (sequenceObject as HeroSequence).Refresh();
        });
    }

    /// <summary>
    /// A round row reaching the front moves to (33, -80), rises to y 120, and is then removed from
    /// _seqDic and destroyed.
    /// </summary>
    private void RoundMoveToFirstAnimation(SequenceObject sequenceObject)
    {
        RectTransform rect = sequenceObject.rectTransform;
        rect.transform.SetParent(uiComponents.objs[1].transform);

        Sequence sequence = DOTween.Sequence();
        sequence.Append(rect.DOAnchorPos(new Vector2(33, -80), _duration / 3));
        sequence.Append(rect.DOAnchorPosY(120, _duration / 3));
        sequence.AppendCallback(() =>
        {
            _seqDic.Remove(sequenceObject.combatSerialElementVo.type + "_" + sequenceObject.combatSerialElementVo.id);
            sequenceObject.Destory();
        });

        // Images and texts wait one third of _duration, then fade out over the next third,
        // finishing as the rise ends.
        foreach (Image image in rect.GetComponentsInChildren<Image>())
        {
            Sequence fadeSequence = DOTween.Sequence();
            fadeSequence.AppendInterval(_duration / 3);
            fadeSequence.Append(image.DOFade(0, _duration / 3));
        }

        foreach (Text text in rect.GetComponentsInChildren<Text>())
        {
            Sequence fadeSequence = DOTween.Sequence();
            fadeSequence.AppendInterval(_duration / 3);
            fadeSequence.Append(text.DOFade(0, _duration / 3));
        }
    }

    /// <summary>
    /// Three stages of _duration / 3 each: up to y 100, across to _lastPos.x, then down to
    /// _lastPos.y while returning to scale 1.
    /// </summary>
    private void HeroMoveToLastAnimation(RectTransform temp, int index)
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(temp.DOAnchorPosY(100, _duration / 3));
        sequence.Append(temp.DOAnchorPosX(_lastPos.x, _duration / 3));
        sequence.Append(temp.DOAnchorPosY(_lastPos.y, _duration / 3));
        sequence.Join(temp.DOScale(1f, _duration / 3));
        sequence.AppendCallback(() =>
        {
            // Reparenting keeps the world position, and the row is then snapped to its content
            // slot; index 7 lands at x 534.
            temp.transform.SetParent(_content, true);
            temp.anchoredPosition = new Vector2(_contentCellWidth * (index - 1), 0);
        });

        // Each image fades out after 0.1 s over _duration and is then set back to full alpha by a
        // zero-duration fade.
        Image[] images = temp.GetComponentsInChildren<Image>();
        for (int i = 0; i < images.Length; i++)
        {
            Image image = images[i];
            Sequence fadeSequence = DOTween.Sequence();
            fadeSequence.AppendInterval(0.1f);
            fadeSequence.Append(image.DOFade(0, _duration));
            fadeSequence.AppendCallback(() =>
            {
                image.DOFade(1, 0);
            });
        }
    }

    /// <summary>
    /// Slides within the content to the new slot without reparenting; index 5 goes to x 356.
    /// </summary>
    private void HeroMoveAnimation(RectTransform temp, int index)
    {
        temp.DOAnchorPosX(_contentCellWidth * (index - 1), _duration);
    }

    /// <summary>
    /// The row is lifted out of the content so it can pass over the other rows. It rises to y 100,
    /// slides to the target x, drops to y -83 while scaling to 1, and is then reparented and
    /// snapped to its content slot.
    /// </summary>
    private void HeroInsertAnimation(RectTransform temp, int index)
    {
        temp.transform.SetParent(uiComponents.objs[1].transform);
        // Past index 5 the target is _lastPos.x; otherwise it is the scroll rect's x plus the slot
        // offset. Index 3 with a scroll x of 120 gives 298.
        float targetX = index > 5 ? _lastPos.x : _scroll.anchoredPosition.x + _contentCellWidth * (index - 1);

        Sequence sequence = DOTween.Sequence();
        sequence.Append(temp.DOAnchorPosY(100, _duration / 3));
        sequence.Append(temp.DOAnchorPosX(targetX, _duration / 3));
        sequence.Append(temp.DOAnchorPosY(-83, _duration / 3));
        sequence.Join(temp.DOScale(1f, _duration / 3));
        sequence.AppendCallback(() =>
        {
            temp.transform.SetParent(_content, true);
            temp.anchoredPosition = new Vector2(_contentCellWidth * (index - 1), 0);
        });
    }

    /// <summary>
    /// Rows past index 5 first snap to _lastPos, so the rise starts from the back slot. Only images
    /// fade here; texts keep their alpha until the row is destroyed.
    /// </summary>
    private void HeroDeadAnimation(SequenceObject sequenceObject)
    {
        RectTransform rect = sequenceObject.rectTransform;
        rect.transform.SetParent(uiComponents.objs[1].transform);
        if (sequenceObject.pos > 5)
        {
            rect.anchoredPosition = _lastPos;
        }

        Sequence sequence = DOTween.Sequence();
        sequence.Append(rect.DOAnchorPosY(120, _duration));
        sequence.AppendCallback(() =>
        {
            sequenceObject.Destory();
            _seqDic.Remove(sequenceObject.combatSerialElementVo.type + "_" + sequenceObject.combatSerialElementVo.id);
            // Content width is recomputed from the rows that remain, e.g. 7 rows give 623.
            _rectContent.sizeDelta = new Vector2(_seqDic.Count * _contentCellWidth, 0);
        });

        foreach (Image image in rect.GetComponentsInChildren<Image>())
        {
            Sequence fadeSequence = DOTween.Sequence();
            fadeSequence.Append(image.DOFade(0, _duration));
        }
    }

    /// <summary>
    /// A new row starts at y 110 above its slot, or at _lastPos.x past index 5, with every image
    /// and text at zero alpha. It fades in while dropping to -83 and is then reparented into the
    /// content at its slot.
    /// </summary>
    private void JoinAnimation(RectTransform temp, int index)
    {
        temp.transform.SetParent(uiComponents.objs[1].transform);
        float startX = index <= 5 ? _scroll.anchoredPosition.x + _contentCellWidth * (index - 1) : _lastPos.x;
        temp.anchoredPosition = new Vector2(startX, 110);

        foreach (Image image in temp.GetComponentsInChildren<Image>())
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
            Sequence fadeSequence = DOTween.Sequence();
            fadeSequence.Append(image.DOFade(1, _duration));
        }

        foreach (Text text in temp.GetComponentsInChildren<Text>())
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
            Sequence fadeSequence = DOTween.Sequence();
            fadeSequence.Append(text.DOFade(1, _duration));
        }

        Sequence sequence = DOTween.Sequence();
        sequence.Append(temp.DOAnchorPosY(-83, _duration));
        sequence.AppendCallback(() =>
        {
            temp.transform.SetParent(_content, true);
            temp.anchoredPosition = new Vector2(_contentCellWidth * (index - 1), 0);
        });
    }

    /// <summary>
    /// Plays the skill-ready sound and shows the banner on the side given by appearLeft. The
    /// payload must be a BigSkillEffectVO.
    /// </summary>
    private void ShowBigSkill(object data = null)
    {
        BigSkillEffectVO bigSkillVO = data as BigSkillEffectVO;
        APIGame.audioManager.PlaySoundFx("skill_reday", "skill_reday", false, 0f);
        if (bigSkillVO.appearLeft)
        {
            ShowAttackBigSkill(bigSkillVO);
        }
        else
        {
            ShowDefenseBigSkill(bigSkillVO);
        }
    }

    /// <summary>
    /// Returns the portrait of a Mercenary, Monster or MonsterTemplate. Other objects, or an empty
    /// portrait, give an empty string.
    /// </summary>
    private string GetProtrait(object roleObject)
    {
        string portrait = string.Empty;
        if (roleObject is Mercenary)
        {
            Mercenary mercenary = roleObject as Mercenary;
            if (!string.IsNullOrEmpty(mercenary.resource.portrait))
            {
                portrait = mercenary.resource.portrait;
            }
        }

        if (roleObject is Monster)
        {
            Monster monster = roleObject as Monster;
            if (!string.IsNullOrEmpty(monster.resource.portrait))
            {
                portrait = monster.resource.portrait;
            }
        }

        if (roleObject is MonsterTemplate)
        {
            MonsterTemplate monsterTemplate = roleObject as MonsterTemplate;
            if (!string.IsNullOrEmpty(monsterTemplate.resource.portrait))
            {
                portrait = monsterTemplate.resource.portrait;
            }
        }

        return portrait;
    }

    /// <summary>
    /// Every path, including the early exits, calls BigSkillEffectEnd exactly once. Time scales
    /// above 2 skip the banner.
    /// </summary>
    private void ShowAttackBigSkill(BigSkillEffectVO bigSkillVO)
    {
        if (Time.timeScale > 2f)
        {
            _combatLogic.BigSkillEffectEnd(bigSkillVO);
            return;
        }

        if (bigSkillVO.roleObject == null)
        {
            _combatLogic.BigSkillEffectEnd(bigSkillVO);
            return;
        }

        // The role effect is named after the portrait with "_portrait" removed: "x_portrait" gives
        // "x_ult_show", loaded under _attackLeft.
        string roleName = GetProtrait(bigSkillVO.roleObject).Replace("_portrait", string.Empty);
        string effectName = roleName + "_ult_show";
        Action<Transform> onEffectLoaded = bigSkillEffect =>
        {
            if (bigSkillEffect == null)
            {
                _combatLogic.BigSkillEffectEnd(bigSkillVO);
                return;
            }

            Action<Transform> onInfoLoaded = bigSkillInfo =>
            {
                if (bigSkillInfo != null && bigSkillVO.skill != null)
                {
                    Text skillText = bigSkillInfo.Find("all/youfang_hengtiao03/skill_text").GetComponent<Text>();
                    Image skillIcon = bigSkillInfo.Find("all/youfang_hengtiao03/skill_icon_mask/icon").GetComponent<Image>();
                    if (!string.IsNullOrEmpty(bigSkillVO.skill.resource.icon))
                    {
                        UIUtils.SetSprite(skillIcon, bigSkillVO.skill.resource.icon);
                    }
                    skillText.text = bigSkillVO.skill.name;
                }
            };
            TestSkillEffectShow("common_ult_show_L", "common_ult_show_L", bigSkillEffect, "combat", onInfoLoaded);
            // The common left banner is loaded into the role effect for the skill name and icon.
            // The role effect is scaled to 75, and both are destroyed 1.03 s later.
            bigSkillEffect.localScale = Vector3.one * 75f;

            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(1.03f);
            sequence.AppendCallback(() =>
            {
                Destroy(bigSkillEffect.gameObject);
                _combatLogic.BigSkillEffectEnd(bigSkillVO);
            });
        };
        TestSkillEffectShow(effectName, effectName, _attackLeft, "role/" + roleName, onEffectLoaded);
    }

    /// <summary>
    /// Same flow as ShowAttackBigSkill, loaded under _defenseLeft with the right-side banner.
    /// </summary>
    private void ShowDefenseBigSkill(BigSkillEffectVO bigSkillVO)
    {
        if (Time.timeScale > 2f)
        {
            _combatLogic.BigSkillEffectEnd(bigSkillVO);
            return;
        }

        if (bigSkillVO.roleObject == null)
        {
            _combatLogic.BigSkillEffectEnd(bigSkillVO);
            return;
        }

        string roleName = GetProtrait(bigSkillVO.roleObject).Replace("_portrait", string.Empty);
        string key = roleName + "_ult_show";
        Action<Transform> onEffectLoaded = bigSkillEffect =>
        {
            if (bigSkillEffect == null)
            {
                _combatLogic.BigSkillEffectEnd(bigSkillVO);
                return;
            }

            Action<Transform> onInfoLoaded = bigSkillInfo =>
            {
                if (bigSkillInfo != null && bigSkillVO.skill != null)
                {
                    Text skillText = bigSkillInfo.Find("all/youfang_hengtiao03/skill_text").GetComponent<Text>();
                    Image skillIcon = bigSkillInfo.Find("all/youfang_hengtiao03/skill_icon_mask/icon").GetComponent<Image>();
                    if (!string.IsNullOrEmpty(bigSkillVO.skill.resource.icon))
                    {
                        UIUtils.SetSprite(skillIcon, bigSkillVO.skill.resource.icon);
                    }
                    skillText.text = bigSkillVO.skill.name;
                }
            };
            TestSkillEffectShow(key, "common_ult_show_R", bigSkillEffect, "combat", onInfoLoaded);
            // The role effect is reset to scale 1 and its x is negated to mirror it.
            bigSkillEffect.localScale = Vector3.one;
            Vector3 scale = bigSkillEffect.localScale;
            scale.x = -scale.x;
            bigSkillEffect.localScale = scale;

            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(1.03f);
            sequence.AppendCallback(() =>
            {
                Destroy(bigSkillEffect.gameObject);
                _combatLogic.BigSkillEffectEnd(bigSkillVO);
            });
        };
        TestSkillEffectShow(key, key, _defenseLeft, "role/" + roleName, onEffectLoaded);
    }

    /// <summary>
    /// Same flow as the ultimate banners, but the shared common_passive_show effect is parented to
    /// this view, PassiveSkillEffectEnd runs on every path, and the skill text and icon are filled
    /// on the effect itself.
    /// </summary>
    private void ShowPassiveSkillEffect(object _data)
    {
        BigSkillEffectVO bigSkillVO = _data as BigSkillEffectVO;
        if (Time.timeScale > 2f)
        {
            _combatLogic.PassiveSkillEffectEnd(bigSkillVO);
            return;
        }

        if (bigSkillVO.roleObject == null)
        {
            _combatLogic.PassiveSkillEffectEnd(bigSkillVO);
            return;
        }

        string effectName = "common_passive_show";
        Action<Transform> onEffectLoaded = bigSkillEffect =>
        {
            if (bigSkillEffect == null)
            {
                _combatLogic.PassiveSkillEffectEnd(bigSkillVO);
                return;
            }

            if (bigSkillVO.skill != null)
            {
                Text skillText = bigSkillEffect.Find("all/youfang_hengtiao03/skill_text").GetComponent<Text>();
                Image skillIcon = bigSkillEffect.Find("all/youfang_hengtiao03/skill_icon_mask/icon").GetComponent<Image>();
                if (!string.IsNullOrEmpty(bigSkillVO.skill.resource.icon))
                {
                    UIUtils.SetSprite(skillIcon, bigSkillVO.skill.resource.icon);
                }
                skillText.text = bigSkillVO.skill.name;
            }

            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(1.03f);
            sequence.AppendCallback(() =>
            {
                Destroy(bigSkillEffect.gameObject);
                _combatLogic.PassiveSkillEffectEnd(bigSkillVO);
            });
        };
        TestSkillEffectShow(effectName, effectName, transform, string.Empty, onEffectLoaded);
    }

    /// <summary>
    /// Loads effectName and parents it without keeping world position, then calls _cb with the
    /// instance. _cb is invoked without a null check, so callers must pass one.
    /// </summary>
    private void TestSkillEffectShow(string key, string effectName, Transform parent, string defaultUIAssetBundle = "ui_effect", Action<Transform> _cb = null)
    {
        Action<GameObject> onLoaded = instance =>
        {
            instance.transform.SetParent(parent, false);
            foreach (Renderer renderer in instance.GetComponentsInChildren<Renderer>(true))
            {
                // Every renderer, including inactive ones, goes to render queue 5000. Reading
                // renderer.material gives each renderer its own material instance.
                renderer.material.renderQueue = 5000;
            }
            TransfromUtils.SetTransforLayer(instance, "FontUI", true);
            // The whole hierarchy is moved to the FontUI layer before the callback runs.
            _cb(instance.transform);
        };
        GameObjectFactory.Instance.GetGameObject(effectName, onLoaded);
    }

    /// <summary>
    /// A bool payload shows or hides the touch-blocking image.
    /// </summary>
    private void IgnorTouch(object data)
    {
        if (data is bool)
        {
            _ignorTouch.gameObject.SetActive((bool)data);
        }
    }

    /// <summary>
    /// A bool payload sets the auto toggle.
    /// </summary>
    private void SetAutoStatus(object data)
    {
        if (data is bool)
        {
            uiComponents.toggles[0].isOn = (bool)data;
        }
    }

    /// <summary>
    /// A bool payload sets whether the speed button responds.
    /// </summary>
    private void SetSpeedStatus(object data)
    {
        if (data is bool)
        {
            uiComponents.buttons[3].interactable = (bool)data;
        }
    }

    /// <summary>
    /// Works only for chapter type 4, but zeroes _dieBossNum for every type first. Payload is a
    /// Tuple of the combat report and init data.
    /// </summary>
    public void UpdateBossStatus(object data)
    {
        _dieBossNum = 0;
        if (SingletonBase<CombatLogic>.GetInstance().ChapterType() != 4)
        {
            return;
        }

        Tuple<CombatReportVO, CombatInitDataVO> reportData = data as Tuple<CombatReportVO, CombatInitDataVO>;
        CombatReportVO combatReport = reportData.First;
        CombatInitDataVO initData = reportData.Second;

        // Cards are created only while the list is empty: members first, then reserve members, and
        // that order sets each boss's index.
        if (_bossVOList.Count == 0)
        {
            for (int i = 0; i < initData.initTeamDefense.members.Count; i++)
            {
                CreateEndlessBossCard(initData.initTeamDefense.members[i].prototypeId);
            }

            for (int i = 0; i < initData.initTeamDefense.reserveMembers.Count; i++)
            {
                CreateEndlessBossCard(initData.initTeamDefense.reserveMembers[i].prototypeId);
            }
        }

        // Each defense-team status marks its boss dead at hp 0 and fighting otherwise. Every
        // prototype in the report needs a card, because the Find result is used directly.
        foreach (CombatRoleFinalStatusVO status in combatReport.combatStatus.defenseTeam)
        {
            CombatEndlessBossVO bossVo = _bossVOList.Find(boss => boss.monsterId == status.prototypeId);
            if (status.hp == 0)
            {
                _dieBossNum++;
                bossVo.status = Constant.ENDLESS_BOSS_DIE;
            }
            else
            {
                bossVo.status = Constant.ENDLESS_BOSS_FIGHT;
            }
        }

        SortEndlessBossCard();

        // With at least one kill, the award button shows and the chest plays the animation
        // configured for that kill count, if one exists.
        if (_dieBossNum > 0)
        {
            _endLessAward.SetActive(true);
            EndlessWarChapterDailyAwardVO awardVo = GetDailyAwardVo(_site.chapterId, _dieBossNum);
            if (awardVo != null)
            {
                _chestAnimation.UpdateAnimation(awardVo.animationName, null);
            }
        }
    }

    /// <summary>
    /// Returns null when no chest is configured for that kill count.
    /// </summary>
    private EndlessWarChapterDailyAwardVO GetDailyAwardVo(int chapterId, int killAmount)
    {
        EndlessChest chest = DataHelper.GetEndlessChest(chapterId, killAmount);
        if (chest == null)
        {
            return null;
        }
        return EndlessWarChapterDailyAwardVO.Initialize(chapterId, chest);
    }

    /// <summary>
    /// Clones the _bossItem template into _bossList, adding CombatEndlessCard if the template lacks
    /// it. The VO and the card are appended at the same index.
    /// </summary>
    private void CreateEndlessBossCard(int monsterId)
    {
        CombatEndlessBossVO bossVo = CombatEndlessBossVO.Initialize(monsterId);
        _bossVOList.Add(bossVo);

        GameObject card = Instantiate(_bossItem, _bossList.transform);
        CombatEndlessCard endlessCard = card.GetComponent<CombatEndlessCard>();
        if (endlessCard == null)
            endlessCard = card.AddComponent<CombatEndlessCard>();
        endlessCard.Initialize();
        endlessCard.UpdatePrafab(bossVo.cardVO);
        endlessCard.OnFight(false);
        card.SetActive(true);
        UIEventTrigger.Get(card).onClick = OpenBossDetail;
        _bossCardList.Add(card);
    }

    /// <summary>
    /// Opens the mercenary detail for the card's carVo id.
    /// </summary>
    private void OpenBossDetail(GameObject obj)
    {
        CombatEndlessCard endlessCard = obj.GetComponent<CombatEndlessCard>();
        APIGame.moduleManager.DispaterEventToModule("MercenaryDetailModule", "MercenaryDetailModule_show", endlessCard.carVo.id);
    }

    /// <summary>
    /// Lays cards out from the last boss to the first: order counts cards already placed, and x =
    /// -(order * 45) + offsetX. offsetX starts at -60 and drops by 15 for a fighting card and for a
    /// dead card whose next boss is fighting. Example with dead A, fighting B, waiting C: C at -60,
    /// B at -45 - 75 = -120, A at -90 - 90 = -180.
    /// </summary>
    private void SortEndlessBossCard()
    {
        offsetX = -60;
        int order = 0;
        for (int i = _bossVOList.Count - 1; i >= 0; i--)
        {
            CombatEndlessBossVO bossVo = _bossVOList[i];
            // The next index is i + 1, capped at 9 and at the last index, so the last card
            // compares with itself.
            int nextIndex = Math.Min(i + 1 <= 9 ? i + 1 : 9, _bossVOList.Count - 1);
            CombatEndlessBossVO nextBossVo = _bossVOList[nextIndex];
            GameObject card = _bossCardList[i];
            RectTransform rect = card.GetComponent<RectTransform>();
            CombatEndlessCard endlessCard = card.GetComponent<CombatEndlessCard>();

            // Dead cards take sibling index i, turn grey and shrink to 0.3.
            if (bossVo.status == Constant.ENDLESS_BOSS_DIE)
            {
                card.transform.SetSiblingIndex(i);
                endlessCard.Grey();
                endlessCard.OnFight(false);
                if (nextBossVo.status == Constant.ENDLESS_BOSS_FIGHT)
                {
                    offsetX -= 15;
                }
                float posX = -(order * cardHeight) + offsetX;
                rect.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                rect.DOAnchorPosX(posX, 0.3f);
            }
            else if (bossVo.status == Constant.ENDLESS_BOSS_FIGHT)
            {
                // The fighting card tweens to scale 0.35.
                endlessCard.OnFight(true);
                offsetX -= 15;
                float posX = -(order * cardHeight) + offsetX;
                rect.DOAnchorPosX(posX, 0.3f);
                rect.DOScale(0.35f, 0.1f);
            }
            else
            {
                // Waiting cards move to sibling index order at scale 0.3.
                endlessCard.OnFight(false);
                card.transform.SetSiblingIndex(order);
                float posX = -(order * cardHeight) + offsetX;
                rect.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                rect.DOAnchorPosX(posX, 0.3f);
            }
            order++;
        }
    }

    /// <summary>
    /// Shows the bubble only for chapter sn 1, site sn up to 10 and chapter type 1 or 2; any other
    /// case, or active false, hides it. Before a site is set, the call changes nothing.
    /// </summary>
    public void SetTalkBubbleActive(bool active)
    {
        if (_site == null)
        {
            return;
        }

        Chapter chapter = _site.GetBelongChapter();
        if (active && chapter.sn == 1 && _site.sn <= 10 && (chapter.type == 1 || chapter.type == 2))
        {
            _talkBubble.SetActive(true);
        }
        else
        {
            _talkBubble.SetActive(false);
        }
    }

    /// <summary>
    /// Ticks the player's clock. After each wait, remaining = budget - elapsed (floored at 0), the
    /// shown seconds drop by one, and the next wait becomes remaining / (shown * 1000). For
    /// example, 30,400 ms shown as 30 first waits about 1.013 s. At 0 it stops itself and shows the
    /// timeout text and info button.
    /// </summary>
    private IEnumerator RefreshSelfThinkTime()
    {
        do
        {
            // WaitForSecondsRealtime ignores Time.timeScale, so combat speed changes do not speed
            // up the clock.
            yield return new WaitForSecondsRealtime(_selfIntervalTime);
            Log.Debug("_selfIntervalTime---->", _selfIntervalTime);
            if (!_updateSelfTime)
            {
                yield break;
            }

            _selfRemainTime = _selfThinkTime - (TimeUtil.Milliseconds - _selfThinkTimeStart);
            _selfRemainTime = _selfRemainTime > 0 ? _selfRemainTime : 0;
            _selfShowTime--;
            if (_selfShowTime <= 0)
            {
                _selfShowTime = 0;
                _updateSelfTime = false;
                StopSelfThinkTime();
            }
            else
            {
                _selfIntervalTime = (float)_selfRemainTime / (_selfShowTime * 1000);
            }

            if (_selfShowTime <= 0)
            {
                _selfTimeoutInfo.gameObject.SetActive(true);
                _selfThinkTimeText.text = APIGame.LOC_TEXT("COMBAT_VIEW_018");
            }
            else
            {
                _selfTimeoutInfo.gameObject.SetActive(false);
                _selfThinkTimeText.text = TimeUtil.FormatSeconds(_selfShowTime);
            }

            // From 30 seconds down, the timejump animation replays on every tick.
            if (_selfShowTime <= 30)
            {
                _selfThinkTimeAnim.CrossFade("timejump", 0f);
            }
        } while (_selfShowTime >= 0);
    }

    /// <summary>
    /// Same as RefreshSelfThinkTime for the opponent, without the timeout text or the info button.
    /// </summary>
    private IEnumerator RefreshOtherThinkTime()
    {
        do
        {
            yield return new WaitForSecondsRealtime(_otherIntervalTime);
            Log.Debug("_otherIntervalTime---->", _otherIntervalTime);
            if (!_updateOtherTime)
            {
                yield break;
            }

            _otherRemainTime = _otherThinkTime - (TimeUtil.Milliseconds - _otherThinkTimeStart);
            _otherRemainTime = _otherRemainTime > 0 ? _otherRemainTime : 0;
            _otherShowTime--;
            if (_otherShowTime <= 0)
            {
                _otherShowTime = 0;
                _updateOtherTime = false;
                StopOtherThinkTime();
            }
            else
            {
                _otherIntervalTime = (float)_otherRemainTime / (_otherShowTime * 1000);
            }

            _otherThinkTimeText.text = TimeUtil.FormatSeconds(_otherShowTime);

            if (_otherShowTime <= 30)
            {
                _otherThinkTimeAnim.CrossFade("timejump", 0f);
            }
        } while (_otherShowTime >= 0);
    }

    /// <summary>
    /// The turn clock uses the same tick arithmetic. At zero it hides the warnings, reports the end
    /// through CurrentThinkTimeEnd, and stops all three clocks, including itself.
    /// </summary>
    private IEnumerator RefreshCurrentThinkTime()
    {
        do
        {
            yield return new WaitForSecondsRealtime(_currentIntervalTime);
            Log.Debug("currentIntervalTime---->", _currentIntervalTime);
            if (!_updateCurrentTime)
            {
                yield break;
            }

            _currentRemainTime = _currentThinkTime - (TimeUtil.Milliseconds - _currentThinkTimeStart);
            _currentRemainTime = _currentRemainTime > 0 ? _currentRemainTime : 0;
            _currentShowTime--;
            if (_currentShowTime <= 0)
            {
                _currentShowTime = 0;
                _updateCurrentTime = false;
                HideWarningTime();
                CurrentThinkTimeEnd();
                StopSelfThinkTime();
                StopOtherThinkTime();
                StopCurrentThinkTime();
            }
            else
            {
                _currentIntervalTime = (float)_currentRemainTime / (_currentShowTime * 1000);
            }

            Log.Debug("currentIntervalTime---->", _currentRemainTime, _currentShowTime, _currentIntervalTime);

            // _preCountText keeps the previous label, so the effects below fire once per change
            // and not when a resync repeats the same value.
            _preCountText.text = _countText.text;
            _countText.text = _currentShowTime == 0 ? APIGame.LOC_TEXT("COMBAT_VIEW_010") : _currentShowTime.ToString();

            // In the last five seconds each change plays countjump, plays a countdown_N sound
            // while N is above 0, and adds a warning object.
            if (_currentShowTime <= 5 && !_preCountText.text.Equals(_countText.text))
            {
                _ladderMidAnim.CrossFade("countjump", 0f);
                if (_currentShowTime > 0)
                {
                    string countDownSound = "countdown_" + _currentShowTime;
                    APIGame.audioManager.PlaySoundFx(countDownSound, countDownSound, false, 0f);
                }
                ShowWarningTime((int)_currentShowTime);
            }
        } while (_currentShowTime > 0);
    }

    /// <summary>
    /// CombatLogic gets CurrentThinkTimeEnd only on the player's round; CurrentThinkTimeEndTimeout
    /// is sent every time.
    /// </summary>
    private void CurrentThinkTimeEnd()
    {
        if (_isSelfRound)
        {
            SingletonBase<CombatLogic>.GetInstance().CurrentThinkTimeEnd();
        }
        SingletonBase<CombatLogic>.GetInstance().CurrentThinkTimeEndTimeout();
    }

    /// <summary>
    /// Coroutines are started by name, which lets StopCoroutine with the same string stop them.
    /// </summary>
    private void StartSelfThinkTime()
    {
        _updateSelfTime = true;
        StartCoroutine("RefreshSelfThinkTime");
    }

    /// <summary>
    /// Stopping saves the remaining time as the new budget, so the next start continues from where
    /// this one stopped.
    /// </summary>
    private void StopSelfThinkTime()
    {
        _updateSelfTime = false;
        _selfThinkTime = _selfRemainTime;
        StopCoroutine("RefreshSelfThinkTime");
    }

    private void StartOtherThinkTime()
    {
        _updateOtherTime = true;
        StartCoroutine("RefreshOtherThinkTime");
    }

    private void StopOtherThinkTime()
    {
        _updateOtherTime = false;
        _otherThinkTime = _otherRemainTime;
        StopCoroutine("RefreshOtherThinkTime");
    }

    private void StartCurrentThinkTime()
    {
        _updateCurrentTime = true;
        StartCoroutine("RefreshCurrentThinkTime");
    }

    private void StopCurrentThinkTime()
    {
        _updateCurrentTime = false;
        StopCoroutine("RefreshCurrentThinkTime");
    }

    /// <summary>
    /// Payload is a LadderTime with budgets in ms. Shown seconds use Math.Round, which rounds
    /// halves to even: 30,500 ms shows 30 and 31,500 shows 32.
    /// </summary>
    public void InitLadderTimeCount(object tdata)
    {
        LadderTime ladderTime = tdata as LadderTime;
        _selfThinkTime = ladderTime.selfTotalThinkTime;
        _otherThinkTime = ladderTime.otherTotalThinkTime;
        _currentThinkTime = ladderTime.thinkTime;

        _selfShowTime = (long)Math.Round(_selfThinkTime / 1000d);
        _otherShowTime = (long)Math.Round(_otherThinkTime / 1000d);
        _currentShowTime = (long)Math.Round(_currentThinkTime / 1000d);

        _selfRemainTime = _selfThinkTime;
        _otherRemainTime = _otherThinkTime;
        _currentRemainTime = _currentThinkTime;

        // The interval is remaining / (shown * 1000), or 0 when shown is 0. Zero or negative
        // values display the timeout text or COMBAT_VIEW_010.
        _selfIntervalTime = _selfShowTime != 0 ? (float)_selfRemainTime / (_selfShowTime * 1000) : 0f;
        _otherIntervalTime = _otherShowTime != 0 ? (float)_otherRemainTime / (_otherShowTime * 1000) : 0f;
        _currentIntervalTime = _currentShowTime != 0 ? (float)_currentRemainTime / (_currentShowTime * 1000) : 0f;

        _selfThinkTimeText.text = _selfShowTime <= 0 ? APIGame.LOC_TEXT("COMBAT_VIEW_018") : TimeUtil.FormatSeconds(_selfShowTime);
        _otherThinkTimeText.text = _otherShowTime <= 0 ? APIGame.LOC_TEXT("COMBAT_VIEW_018") : TimeUtil.FormatSeconds(_otherShowTime);
        _countText.text = _currentShowTime <= 0 ? APIGame.LOC_TEXT("COMBAT_VIEW_010") : _currentShowTime.ToString();
    }

    /// <summary>
    /// Payload is a Tuple of self, other and current ms (negatives clamped to 0) and whether it is
    /// the player's round. All start times restart now. A clock is redrawn only when it has drifted
    /// far from the server value; otherwise only its budget is replaced, and the running coroutine
    /// keeps its schedule measured from the new start.
    /// </summary>
    public void LadderSyncThinktime(object data)
    {
        Tuple<long, long, long, bool> syncData = data as Tuple<long, long, long, bool>;
        long selfTime = syncData.First > 0 ? syncData.First : 0;
        long otherTime = syncData.Second > 0 ? syncData.Second : 0;
        long currentTime = syncData.Third > 0 ? syncData.Third : 0;
        _isSelfRound = syncData.Fourth;
        Log.Debug("Sync Time---------------------------------------------->", selfTime, otherTime, currentTime, _isSelfRound);

        _selfThinkTimeStart = _otherThinkTimeStart = _currentThinkTimeStart = TimeUtil.Milliseconds;

        // The turn clock resets when it is off by more than half: local 10,000 against server
        // 4,000 gives 0.6. The != 0 test comes first, so a zero local budget never reaches the
        // division and simply takes the new value.
        if (_currentThinkTime != 0 && (float)Math.Abs(currentTime - _currentThinkTime) / _currentThinkTime > 0.5)
        {
            _currentThinkTime = currentTime;
            _currentShowTime = (long)Math.Round(_currentThinkTime / 1000f);
            _countText.text = _currentShowTime == 0 ? APIGame.LOC_TEXT("COMBAT_VIEW_010") : _currentShowTime.ToString();
            _currentRemainTime = _currentThinkTime;
            _currentIntervalTime = _currentShowTime != 0 ? (float)_currentRemainTime / (_currentShowTime * 1000) : 1f;
        }
        else
        {
            _currentThinkTime = currentTime;
        }

        // Player clocks reset when off by over 3000 ms or by more than half. Local 60,000 against
        // server 56,500 differs by 3,500, so the label becomes 56 (56.5 rounds to even).
        if (_selfThinkTime != 0 && (Math.Abs(selfTime - _selfThinkTime) > 3000 || (float)Math.Abs(selfTime - _selfThinkTime) / _selfThinkTime > 0.5))
        {
            _selfThinkTime = selfTime;
            _selfShowTime = (long)Math.Round(_selfThinkTime / 1000f);
            if (_selfShowTime > 0)
            {
                _selfThinkTimeText.text = TimeUtil.FormatSeconds(_selfShowTime);
            }
            _selfRemainTime = _selfThinkTime;
            _selfIntervalTime = _selfShowTime != 0 ? (float)_selfRemainTime / (_selfShowTime * 1000) : 1f;
        }
        else
        {
            _selfThinkTime = selfTime;
        }

        if (_otherThinkTime != 0 && (Math.Abs(otherTime - _otherThinkTime) > 3000 || (float)Math.Abs(otherTime - _otherThinkTime) / _otherThinkTime > 0.5))
        {
            _otherThinkTime = otherTime;
            _otherShowTime = (long)Math.Round(_otherThinkTime / 1000f);
            if (_otherShowTime > 0)
            {
                _otherThinkTimeText.text = TimeUtil.FormatSeconds(_otherShowTime);
            }
            _otherRemainTime = _otherThinkTime;
            _otherIntervalTime = _otherShowTime != 0 ? (float)_otherRemainTime / (_otherShowTime * 1000) : 1f;
        }
        else
        {
            _otherThinkTime = otherTime;
        }
    }

    /// <summary>
    /// Payload is a LadderTime, and a change of round plays a sound. Start resets the turn clock
    /// from thinkTime, restarts all timestamps, applies the round styling, and runs the turn clock
    /// plus the active side's clock with its action flag.
    /// </summary>
    private void StopOrStarThinkTime(object data)
    {
        LadderTime ladderTime = data as LadderTime;
        bool isStart = ladderTime.isStart;
        bool isSelfRound = ladderTime.isSelfRound;

        if (_isSelfRound != isSelfRound)
        {
            APIGame.audioManager.PlaySoundFx("player_change", "player_change", false, 0f);
        }
        _isSelfRound = isSelfRound;

        if (isStart)
        {
            _currentThinkTime = ladderTime.thinkTime;
            _currentShowTime = (long)Math.Round(_currentThinkTime / 1000f);
            _currentRemainTime = _currentThinkTime;
            Log.Debug("Start current Time-------------------------->", _currentThinkTime);
            _currentIntervalTime = _currentShowTime != 0 ? (float)_currentRemainTime / (_currentShowTime * 1000) : 0f;
            _selfThinkTimeStart = _otherThinkTimeStart = _currentThinkTimeStart = TimeUtil.Milliseconds;
            _countText.text = _currentShowTime <= 0 ? APIGame.LOC_TEXT("COMBAT_VIEW_010") : _currentShowTime.ToString();

            // A player budget already at or below zero shows the timeout info at the start of the
            // turn.
            if (_selfThinkTime <= 0)
            {
                _selfTimeoutInfo.gameObject.SetActive(true);
            }

            SetSelfRoundStatus(_isSelfRound);
            StartCurrentThinkTime();

            if (isSelfRound)
            {
                UIUtils.SetSprite(_actionFlag, "ladder_self_flag");
                StartSelfThinkTime();
            }
            else
            {
                UIUtils.SetSprite(_actionFlag, "ladder_other_flag");
                StartOtherThinkTime();
            }
        }
        else
        {
            // Stop halts all three clocks, saving their remaining times, and reports both players'
            // remaining time to CombatLogic.
            StopSelfThinkTime();
            StopOtherThinkTime();
            StopCurrentThinkTime();
            SingletonBase<CombatLogic>.GetInstance().SyncTotalThinkTime(_selfRemainTime, _otherRemainTime);
        }
    }

    /// <summary>
    /// Bool payload. The player's round gets the blue strip and active wait and defense buttons;
    /// the opponent's round gets red and disables both.
    /// </summary>
    public void SetSelfRoundStatus(object data)
    {
        bool isSelfRound = (bool)data;
        _selfRoundBg.gameObject.SetActive(isSelfRound);
        _otherRoundBg.gameObject.SetActive(!isSelfRound);

        if (isSelfRound)
        {
            _selfName.StyleType = UITextStyleType.SystemCombat1;
            _otherName.StyleType = UITextStyleType.SystemCombat2;
            UIUtils.SetSprite(_leftDownBg, "battleArray_bg_blue");
            uiComponents.buttons[0].interactable = true;
            uiComponents.buttons[1].interactable = true;
        }
        else
        {
            _selfName.StyleType = UITextStyleType.SystemCombat2;
            _otherName.StyleType = UITextStyleType.SystemCombat3;
            UIUtils.SetSprite(_leftDownBg, "battleArray_bg_red");
            uiComponents.buttons[0].interactable = false;
            uiComponents.buttons[1].interactable = false;
        }
    }

    /// <summary>
    /// Shows the site's hint through the talk module and records a training failtip user action
    /// with the site id.
    /// </summary>
    private void OnClickTips(GameObject obj)
    {
        APIGame.moduleManager.DispaterEventToModule("TalkModule", "TalkModule_show", _site.hint);
        APIGame.ddnaManager.SendUserAction("training", "failtip", _site.id.ToString(), string.Empty, string.Empty);
    }

    public void LightTips()
    {
    }

    /// <summary>
    /// Starts SDK video recording and shows an alert if the SDK reports failure.
    /// </summary>
    private void Recording(GameObject _go)
    {
        APIGame.sdk.RecordingVideo((SDKResult response) =>
        {
            Debug.Log("Recording:" + response.IsOK);
            if (!response.IsOK)
            {
                TipContent tipContent = TipContent.CreateAlertTip(APIGame.LOC_TEXT("COMBAT_VIEW_013"), APIGame.LOC_TEXT("BUTTON_011"));
                SmallWindowView.Show(tipContent, null);
            }
        });
    }


    /// <summary>
    /// Base for the strip's rows. Each row instantiates its own copy of a template, keeps that
    /// copy's UIComponents and RectTransform, and holds the element data and pos.
    /// </summary>
    private class SequenceObject
    {
        public CombatUIView parentBaseView;
        public UIComponents uiComponents;
        public RectTransform rectTransform;
        public GameObject gameObject;
        public CombatSerialElementVO combatSerialElementVo;

        public SequenceObject(GameObject prefab, CombatUIView parentView)
        {
            parentBaseView = parentView;
            gameObject = Instantiate(prefab);
            uiComponents = gameObject.GetComponent<UIComponents>();
            rectTransform = gameObject.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Slot index in the strip; 0 is the front slot outside the scroll content.
        /// </summary>
        public int pos
        {
            get;
            set;
        }

        public virtual void ResetRotation()
        {

        }

        public virtual void SetData(CombatSerialElementVO vo)
        {
            combatSerialElementVo = vo;
        }

        public virtual void ClearEffect()
        {

        }

        /// <summary>
        /// ClearEffect runs before the object is destroyed, so subclasses can release state tied to
        /// it first.
        /// </summary>
        public virtual void Destory()
        {
            ClearEffect();
            Destroy(gameObject);
        }

        /// <summary>
        /// The base does nothing; HeroSequence redraws its head and beads.
        /// </summary>
        public virtual void ResetHead()
        {

        }
    }

    // ----------------------------------------------------------------------
    // Nested Classes
    // ----------------------------------------------------------------------
    //英雄信息行为
    private class HeroSequence : SequenceObject {

        /// <summary>
        /// Id of the pending SuperTween call that hides the info button; 0 means none is pending.
        /// </summary>
        private int _delayCallId = 0;
        /// <summary>
        /// AP bead objects under objs[5], one for each point of max AP.
        /// </summary>
        private List<GameObject> engryBeanList;
        private Vector2 _firstPos = new Vector2(2, -30);
        private Vector2 _preparePos = new Vector2(2, -10);

        /// <summary>
        /// 战斗单元分为三类，英雄，回合声明，回合结束声明
        /// 通过data传入的数据，来管理此英雄在回合顺序中将显示的信息，
        /// 以及战斗中会产生的动作
        /// </summary>
        /// <param name="prefab"></param>
        /// <param name="parentView"></param>
        public HeroSequence(GameObject prefab, CombatUIView parentView) : base(prefab, parentView)
        {
           
            // The main button takes tap, long press, press and release. buttons[1] is the info
            // button that a tap reveals.
            UIEventTriggerInScrollRect.Get(uiComponents.buttons[0]).onClick = OnClick;
            UIEventTriggerInScrollRect.Get(uiComponents.buttons[0]).onLongClick = onLongClick;
            UIEventTriggerInScrollRect.Get(uiComponents.buttons[0]).onDown = onDown;
            UIEventTriggerInScrollRect.Get(uiComponents.buttons[0]).onUp = OnUp;

            UIEventTriggerInScrollRect.Get(uiComponents.buttons[1]).onClick = OnHeroInfoClick;
        }

        //设置英雄按钮可否点击
        public void SetHeroButtonInteractable(object data)
        {
            // Payload must be a bool.
            bool flag = (bool)data;
            uiComponents.buttons[0].interactable = flag;
        }

        /// <summary>
        /// Creates a fresh bead list and builds beads from the role's max AP, then draws the head,
        /// level, border and AP fill.
        /// </summary>
        public override void SetData(CombatSerialElementVO vo)
        {
            base.SetData(vo);
            this.engryBeanList = new List<GameObject>();
            CreateApSlide(combatSerialElementVo.id);
            this.RefreshData(combatSerialElementVo.id);
            
        }
        /// <summary>
        /// The head is redrawn first; then the old beads under objs[5] are destroyed and rebuilt
        /// from the current max AP.
        /// </summary>
        public override void ResetHead()
        {
            this.RefreshData(combatSerialElementVo.id);

            TransFormUtil.DestroyChildren(uiComponents.objs[5].transform);
            CreateApSlide(combatSerialElementVo.id);
        }


        /// <summary>
        /// 创建英雄AP点数格子
        /// 根据回合系统给出的英雄ID，取得英雄的最大AP点数来创建对应数量的AP格子
        /// </summary>
        /// <param name="roleId"></param>
        private void CreateApSlide(int roleId)
        {
            // Empties the list without destroying its objects, so callers remove old beads
            // themselves. No role found means no beads.
            this.engryBeanList.Clear();
            RoleBase roleBase = SingletonBase<CombatLogic>.GetInstance().SafeGetRoleById(roleId);
            if (roleBase != null)
            {
                CombatRoleData data = roleBase.GetRoleData();
                for (int i = 0; i < data.maxAp; i++)
                {
                    GameObject go = GameObject.Instantiate(uiComponents.objs[4], uiComponents.objs[5].transform);
                    go.SetActive(true);
                    this.engryBeanList.Add(go);
                }
            }
        }


        /// <summary>
        /// 刷新英雄行动点显示
        /// </summary>
        /// <param name="ap">目前AP值</param>
        /// <param name="maxAp">最大AP值</param>
        private void SyncApSlide(int ap, int maxAp)
           
        {
           // Bead i (counting from 1) is filled when i <= ap. ap 2 of max 4 fills beads 1 and 2
           // and leaves 3 and 4 empty.
           for (int i = 0; i < this.engryBeanList.Count;i++ )
            {
                GameObject go = this.engryBeanList[i];
                int index = i + 1;
                if (index <= ap)
                {
                    go.transform.Find("Image/Image").gameObject.SetActive(true);
                }
                else
                {
                    go.transform.Find("Image/Image").gameObject.SetActive(false);
                }
            }
            // Blinking is on only when ap equals maxAp.
            if (ap == maxAp)
            {
                
                this.ApFullBlink(true);
            }
            else
            {
                this.ApFullBlink(false);
            }
            
        }
 

        
        /// <summary>
        /// Looks the role up by element id; if CombatLogic has no such role, nothing changes.
        /// </summary>
        private void RefreshData(int roleId)
        {
            RoleBase roleBase = SingletonBase<CombatLogic>.GetInstance().SafeGetRoleById(roleId);
            if (roleBase != null)
            {
                CombatRoleData data = roleBase.GetRoleData();

                // Icon priority: shapeshift mercenary, then mercenary, monster and monster
                // template, with the char_yeti sprite when none match.
                string icon = "char_yeti";
                Mercenary merc = DataHelper.GetMercenary(data.prototypeId);
                Mercenary mercShapeshift = DataHelper.GetMercenaryShapeshift(data.prototypeId);
                Monster mon = DataHelper.GetMonster(data.prototypeId);
                MonsterTemplate mt = DataHelper.GetMonsterTemplate(data.prototypeId);
                if (mercShapeshift != null)
                {
                     icon = mercShapeshift.resource.icon;
                }
                else if (merc != null)
                {
                    icon = merc.resource.icon;
                }
                else if (mon != null)
                {
                    icon = mon.resource.icon;
                }
                else if (mt != null)
                {
                    icon = mt.resource.icon;
                }
                UIUtils.SetSprite(uiComponents.images[0], icon);
                // Left-facing roles get a mirrored icon. The x > 0 check keeps repeated refreshes
                // from flipping it back.
                if (data.direction == RoleDirection.ROLE_DIRECTION_LEFT)
                {
                    Vector3 _scale = uiComponents.images[0].gameObject.transform.localScale;
                    if (_scale.x > 0)
                    {
                        _scale.x = -_scale.x;
                        uiComponents.images[0].gameObject.transform.localScale = _scale;
                    }
                }
                (uiComponents.texts[0] as UIText).text = data.level.ToString();
                // Right-facing roles use the self border. Left-facing ones use the other border,
                // or the boss border for boss roles.
                string _borderIcon = "hero_border_self";
                if (data.direction == RoleDirection.ROLE_DIRECTION_RIGHT)
                {
                    _borderIcon = "hero_border_self";
                }
                else
                {
                    _borderIcon = "hero_border_other";
                    if (data.roleType == CombatConstant.COMBAT_ROLE_TYPE_BOSS)
                    {
                        _borderIcon = "hero_border_boss";
                    }
                }
                UIUtils.SetSprite(uiComponents.images[1], _borderIcon);

                //数据刷新时
                SyncApSlide(data.ap, data.maxAp);

                // Each refresh hides two status images and resets objs[0]'s rotation.
                uiComponents.images[2].gameObject.SetActive(false);
                uiComponents.images[3].gameObject.SetActive(false);

                uiComponents.objs[0].transform.localRotation = Quaternion.identity;

            }
        }

        public void Refresh()
        {
        }
        /// <summary>
        /// 英雄行动点数的实时更改（战斗中）
        /// </summary>
        /// <param name="data"></param>
        public void SyncSerialActionEngry(object data)
        {
            // Convert.ToInt32 accepts any convertible payload, and rows with another id return at
            // once.
            int id = Convert.ToInt32(data);

            if (combatSerialElementVo.id != id)
            {
                return;
            }

            RoleBase roleBase = SingletonBase<CombatLogic>.GetInstance().SafeGetRoleById(id);
            if (roleBase != null)
            {
                CombatRoleData data1 = roleBase.GetRoleData();
                //数据实时监控
                SyncApSlide(data1.ap, data1.maxAp);
            }
 
        }

        public void HideInfoButton()
        {
            uiComponents.buttons[1].gameObject.SetActive(false);
        }

        /// <summary>
        /// Ignored when hero info is unavailable, in replays or after game over.
        /// </summary>
        private void OnClick(GameObject pSender)
        {
            if (!SingletonBase<CombatLogic>.GetInstance().showHeroInfoAble())
            {
                return;
            }
           
            if (SingletonBase<CombatLogic>.GetInstance().IsReplay)
            {
                return;
            }

            if (SingletonBase<CombatLogic>.GetInstance().isGameOver)
            {
                return;
            }

            // Shows the info button and starts a 3 s hide timer, cancelling any earlier pending
            // call so only the latest tap's timer runs.
            CombatPredictView.SetPredictType(PredictType.CLICK);
            uiComponents.buttons[1].gameObject.SetActive(true);
           
            Action action = ()=>
            {
                this.HideInfoButton();
            };

            if (_delayCallId != 0)
            {
                SuperTween.Instance.Remove(_delayCallId);
                _delayCallId = 0;
            }
            _delayCallId = SuperTween.Instance.DelayCall(3f, action);

           
        }


        private void onLongClick(GameObject pSender)
        {
            if (!SingletonBase<CombatLogic>.GetInstance().showHeroInfoAble())
            {
                return;
            }
           
            if (SingletonBase<CombatLogic>.GetInstance().IsReplay)
            {
                return;
            }

            if (SingletonBase<CombatLogic>.GetInstance().isGameOver)
            {
                return;
            }

            CombatPredictView.SetPredictType(PredictType.LONGCLICK);
        }

        /// <summary>
        /// Press: subject to the same three checks as a tap. It hides every row's info button, then
        /// shows this hero's estimate and reachable tiles.
        /// </summary>
        private void onDown(GameObject pSender)
        {
            if (!SingletonBase<CombatLogic>.GetInstance().showHeroInfoAble())
            {
                return;
            }

            if (SingletonBase<CombatLogic>.GetInstance().IsReplay)
            {
                return;
            }

            if (SingletonBase<CombatLogic>.GetInstance().isGameOver)
            {
                return;
            }

            parentBaseView.HideAllHeroInfoButton();

            CombatPredictView.SetPredictType(PredictType.CLICK);
            SingletonBase<CombatLogic>.GetInstance().ShowEstimate(combatSerialElementVo.id);
            this.ShowReachableTilesById();


        }

        /// <summary>
        /// With touch disabled, chapter types 5 and 9 still show tiles during the opponent's round.
        /// In every other case tiles require touch enabled.
        /// </summary>
        private void ShowReachableTilesById()
        {
            //巅峰天梯特殊处理
            if (!SingletonBase<CombatLogic>.GetInstance().IsCombatTouchEnable())
            {
                if (SingletonBase<CombatLogic>.GetInstance().ChapterType() == 5 || SingletonBase<CombatLogic>.GetInstance().ChapterType() == 9)
                {
                    if (!SingletonBase<CombatLogic>.GetInstance().IsSelfRound())
                    {
                        SingletonBase<CombatLogic>.GetInstance().ShowReachableTilesById(combatSerialElementVo.id);
                        return;
                    }
                }
            }
             
            if (!SingletonBase<CombatLogic>.GetInstance().IsCombatTouchEnable())
            {
                return;
            }

            SingletonBase<CombatLogic>.GetInstance().ShowReachableTilesById(combatSerialElementVo.id);

        }


        /// <summary>
        /// Release: closes the estimate if the prediction view is active, then hides the tiles
        /// under the same rules ShowReachableTilesById uses.
        /// </summary>
        private void OnUp(GameObject pSender)
        {
            if (!SingletonBase<CombatLogic>.GetInstance().showHeroInfoAble())
            {
                return;
            }
            
            if (SingletonBase<CombatLogic>.GetInstance().IsReplay)
            {
                return;
            }

            if (SingletonBase<CombatLogic>.GetInstance().isGameOver)
            {
                return;
            }

            CombatPredictView view = APIGame.viewManager.GetView<CombatPredictView>();
            if (view != null && view.gameObject.activeSelf)
            {
                SingletonBase<CombatLogic>.GetInstance().ClickUpEstimate();
            }

            if (!SingletonBase<CombatLogic>.GetInstance().IsCombatTouchEnable())
            {
                if (SingletonBase<CombatLogic>.GetInstance().ChapterType() == 5 || SingletonBase<CombatLogic>.GetInstance().ChapterType() == 9)
                {
                    if (!SingletonBase<CombatLogic>.GetInstance().IsSelfRound())
                    {
                        SingletonBase<CombatLogic>.GetInstance().HideReachableTitles();
                        return;
                    }
                }
            }
          
            if (!SingletonBase<CombatLogic>.GetInstance().IsCombatTouchEnable())
            {
                return;
            }

            SingletonBase<CombatLogic>.GetInstance().HideReachableTitles();
        }

        /// <summary>
        /// Opens the hero detail for this element. It is blocked when hero info is unavailable or
        /// in replays, but not after game over.
        /// </summary>
        private void OnHeroInfoClick(GameObject obj)
        {
            if (!SingletonBase<CombatLogic>.GetInstance().showHeroInfoAble())
            {
                return;
            }

            if (SingletonBase<CombatLogic>.GetInstance().IsReplay)
            {
                return;
            }
            SingletonBase<CombatLogic>.GetInstance().ShowHeroDetailById(combatSerialElementVo.id);     
        }

        /// <summary>
        /// Ap满值闪烁动画
        /// </summary>
        /// <param name="isBlink"></param>
        public void ApFullBlink(bool isBlink)
        {
            // Toggles the Image/Image_ui child on each bead, then forwards the state to the role
            // if CombatLogic still has it.
            for (int i = 0; i < this.engryBeanList.Count; i++)
            {
                GameObject go = this.engryBeanList[i];
                go.transform.Find("Image/Image_ui").gameObject.SetActive(isBlink);
            }

            RoleBase roleBase = SingletonBase<CombatLogic>.GetInstance().SafeGetRoleById(combatSerialElementVo.id);
            if (roleBase != null)
            {

                roleBase.ApFullBlink(isBlink);
            }

        }

        public void ClearUltEffect(object obj)
        {
        }

        /// <summary>
        /// Stops blinking before the row is destroyed.
        /// </summary>
        public override void ClearEffect()
        {
            this.ApFullBlink(false);
        }

        /// <summary>
        /// Removes the tap handler and cancels the pending hide call, so neither reaches a
        /// destroyed row, then runs the base cleanup.
        /// </summary>
        public override void Destory()
        {
            UIEventTriggerInScrollRect.Get(uiComponents.buttons[0]).onClick = null;
            if (_delayCallId != 0)
            {
                SuperTween.Instance.Remove(_delayCallId);
                _delayCallId = 0;
            }

            base.Destory();
        }
    }
    private class RoundSequence : SequenceObject
    {
        public RoundSequence(GameObject prefab, CombatUIView parentView) : base(prefab, parentView)
        {
        }

        public override void SetData(CombatSerialElementVO vo)
        {
            base.SetData(vo);
            RefreshData(vo.id);
        }

        /// <summary>
        /// Shows the element id as the round number.
        /// </summary>
        public void RefreshData(int round)
        {
            uiComponents.texts[0].text = round.ToString();
        }
    }
    /// <summary>
    /// Round-end rows carry only the base data.
    /// </summary>
    private class RoundEndSequence : SequenceObject
    {
        public RoundEndSequence(GameObject prefab, CombatUIView parentView) : base(prefab, parentView)
        {
        }
    }

    /// <summary>
    /// Set by the auto toggle's long press and cleared by its release handler.
    /// </summary>
    bool autoLongClick;


    #region 必杀
    /// <summary>
    /// Utils.SetTimeout id of the end-of-step call; ResetCombatSerial cancels it.
    /// </summary>
    long endSerialAction;
    /// <summary>
    /// Coroutine of the current step; ResetCombatSerial stops it.
    /// </summary>
    private Coroutine moveAnimationCoroutine;
    /// <summary>
    /// Skill shown by the ultimate button's long-press tip.
    /// </summary>
    private Skill _currentSkill = null;
    #endregion

    /// <summary>
    /// Number of bosses at hp 0 in the last UpdateBossStatus call; OnEndLessAwardClick reads it.
    /// </summary>
    int _dieBossNum = 0;

}
