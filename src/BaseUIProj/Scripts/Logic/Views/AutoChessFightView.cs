/*
 * Runs the full-screen auto-chess match screen, redrawing player rows, round pop-ups, card
 * combining, the raiding hand, the hex formation and the damage report from the view model's
 * autoChessStatusVo. View-model events and SuperFunction events from the deck bar, hex board and
 * click mask feed the refresh methods, and every read of autoChessStatusVo recomputes combine
 * proposals first. On FIGHTING, a one-second banner sets _showCombat, which releases
 * WaitShowCombat; WaitRefresh then waits for the board to stop combating, draws the report and
 * clears _combatFlow. WaitShowTotalReport waits for status OVER with _combatFlow clear, then swaps
 * this view for the total report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using superFunction;
using UnityEngine;
using UnityEngine.UI;

public class AutoChessFightView : BaseView
{
  public const string UI_RES_NAME = "AutoGameFightPanel";
  /// <summary>
  /// SuperFunction event names. AUTOCHESS_GAME_STATUS, COMBINE_CARD_ITEM_CANCEL and
  /// AUTOCHESS_PREPARING_TIMEOUT are dispatched on the APIGame object. AUTOCHESS_FORMATION_CHANGE
  /// is listened for there.
  /// </summary>
  public const string AUTOCHESS_GAME_STATUS = "AUTOCHESS_GAME_STATUS";
  public const string AUTOCHESS_FORMATION_CHANGE = "AUTOCHESS_FORMATION_CHANGE";
  public const string COMBINE_CARD_ITEM_CANCEL = "COMBINE_CARD_ITEM_CANCEL";
  public const string AUTOCHESS_PREPARING_TIMEOUT = "AUTOCHESS_PREPARING_TIMEOUT";
  /// <summary>
  /// HP bar objects for combat role models, keyed by card id. They are added in the CreateRole load
  /// callback and destroyed by ClearRoleModel.
  /// </summary>
  private Dictionary<int, GameObject> _hpDic = new Dictionary<int, GameObject> ();
  /// <summary>
  /// Role models for the pre-combat line-up, keyed by card id. Dictionary.Add throws if the same
  /// card id is added again before ClearRoleModel empties it.
  /// </summary>
  private Dictionary<int, RoleBase> _roleBasesDic = new Dictionary<int, RoleBase> ();
  private GameObject _roleModelLayer;
  private GameObject _roleModelheroHp;
  /// <summary>
  /// Six anchor objects per side, taken from the role-model layer's objs 3–8 for the player and
  /// 9–14 for the opponent. Their count bounds how many models PreparingCombat places.
  /// </summary>
  private List<GameObject> selfRolePosList = new List<GameObject> ();
  private List<GameObject> opponentRolePosList = new List<GameObject> ();


  private GameObject _hexContainer;
  private GameObject _playerInfoRoot;
  private GameObject _iconContainer;
  private GameObject _reportRoot;
  private GameObject _raidingRoot;
  private GameObject _groupRoot;
  private GameObject _groupBigCardItem;
  private GameObject _groupSmallCardItem;
  private GameObject _sameHeroGO;
  private GameObject _selectHeroIconPrefab;
  private GameObject _biaoObj;
  private GameObject _playerInfoItem;
  private GameObject _raidingCardItem;
  private GameObject _raidingCardItemParent;
  private UIButton _mapBtn;
  private UIButton _setBtn;
  private UIButton _readyBtn;
  private UIButton _helpBtn;
  private UIButton _raidingOkBtn;
  private UIButton _groupCloseBtn;
  private Button _tipBtn;
  private UIText _phaseTimeText;
  private UIText _raidingPhaseTimeText;
  private UIText _readyBtnText;
  private UIText _raidingTipText;
  private UIText _raidingStatusText;
  private UIText _raidingTitle;
  private UIText _raidingTitle1;
  private UIText _raidingBtnText;
  private UIText _groupTitleText;
  private UIText _groupTipText;
  private UIText _groupTip1Text;
  private UIText _sameHeroText;
  private UIText _resultTitleText;
  private UIText _resultNumText;
  private UIText _scoreText;
  private UIText _maxHandCardNumText;
  private UIText _maxFormationNumText;
  private UIText _tipPopText;
  private UIText _tip1PopText;
  private UIText _tip2PopText;
  private UIText _tip3PopText;
  private UIText _reportScoreText;
  private UIText _reportYouText;
  private UIText _reportEnemyText;
  private UIText _reportResultText;
  private UIText _fightLeftText;
  private UIText _fightRightText;
  private UIText _battleIdText;
  private UIText _tipText;
  private UIText _tipRoundText;
  private UIText _tipHandCardText1;
  private UIText _tipHandCardText2;
  private UIText _tipMonstorText1;
  private UIText _tipMonstorText2;
  private UIText _tipRaidingText1;
  private UIText _tipRaidingText2;
  private Image _groupImg;
  private Image _resultImg;
  private Image _scoreImg;
  private Image _reportBg;
  private Image _fightLeftHeadImg;
  private Image _fightRightHeadImg;
  private Image _fightLeftFrameImg;
  private Image _fightRightFrameImg;
  private Image _fightLeftLevelImg;
  private Image _fightRightLevelImg;
  private Toggle _tipToggle;
  private Vector3 _formationPos;
  private Vector3 _raidingCardItemPos;
  private BattleCardVO _curSelectRaidingCardVo;
  /// <summary>
  /// How far, in local units, a selected raiding card is lifted above its base position.
  /// </summary>
  const float _curSelectRaidingOffsetY = 30f;
  private GameObject _rightRootObj;
  private GameObject _formationRootObj;
  private GameObject _moveTargetPos;
  private GameObject _topRootObj;
  private GameObject _roundPopRoot;
  private GameObject _fightRootObj;
  private GameObject _maxCardsEffect;
  private GameObject _maxMasterEffect;
  private GameObject _raidingTipEffect;
  private GameObject _handcardEft;
  private GameObject _raidingEft;
  private GameObject _monsterEft;
  private GameObject _formationPanel;
  private GameObject _reportLeftDpsItem;
  private GameObject _reportRightDpsItem;
  private GameObject _tipPopObj;
  private GameObject _timeAnimationObj;
  private GameObject _timeEffectObj;
  private GameObject _timeEffect1Obj;
  private GameObject _tipRoot;
  private Vector3 _timeTargetPos;
  private Vector3 _timeOriPos;
  private Vector3 _oldPlayerItemPos;
  private Transform _timeAnimationObjParent;
  private Animator _timeAnimator;
  private AutoChessFormation _autoChessFormation;
  private DeckBar _deckBar;
  private DeckTrash _deckTrash;
  private List<AutoChessPlayerInfoItem> _playerInfoItems;
  private List<GameObject> _raidingCardItems;

  /// <summary>
  /// _bChanged records whether the combat layout is active, so ChangeCombatViewArea tweens only on
  /// a real change. _showCombat turns true when the versus banner ends. _combatFlow stays true from
  /// FIGHTING until the report is drawn, and it holds back the total report.
  /// </summary>
  private bool _bChanged;
  private bool _showCombat;
  private bool _combatFlow;
  /// <summary>
  /// _playerInfoItemHeight is the row height plus one, the vertical step between player rows.
  /// _reportBgOriHeight is the report background height that RefreshReport grows from.
  /// _handCardMaxCount is the last hand limit shown, so RefreshRoundPop can show the increase.
  /// </summary>
  private float _playerInfoItemHeight;
  private float _reportBgOriHeight;
  private int _handCardMaxCount;

  /// <summary>
  /// Formation size last shown. It is compared with the current formation count to pop up the slots
  /// gained.
  /// </summary>
  private int _formationMaxCount;
  private int maxFormation = 6;
  private List<BattlePlayerVO> _oldBattlePlayerVos;
  private List<AutoChessCardItem> _groupMaterialsCards;
  private Vector3 _baseFormationScale = Vector3.one;
  private List<AutoChessCardItem> _groupTargetCards;
  private List<Image> _energyList;

  private CombinableInfo _combinableInfo;
  private List<BattleCardVO> _selectCards;
  private List<AutoChessDpsItem> _reportLeftDpsItems;
  private List<AutoChessDpsItem> _reportRightDpsItems;
  private AutoChessViewModel _viewModel;
  private AutoChessGameStatus _autoChessGameStatus;
  private bool initRoleModelPos;

  /// <summary>
  /// Every read first runs DispostCompoundCard, so combine proposals on the player's cards are
  /// recalculated from _selectCards before the status object is returned. It dereferences
  /// _viewModel, so RefreshData must set that first.
  /// </summary>
  private AutoChessStatusVO autoChessStatusVo {
    get {
      DispostCompoundCard ();
      return _viewModel.autoChessStatusVo;
    }
  }

  /// <summary>
  /// Setting the status logs it and broadcasts AUTOCHESS_GAME_STATUS with the new value on the
  /// APIGame object. Writing _autoChessGameStatus directly, as the OVER case does, skips the
  /// broadcast.
  /// </summary>
  private AutoChessGameStatus autoChessGameStatus {
    get => _autoChessGameStatus;
    set {
      _autoChessGameStatus = value;
      Log.Debug ("Send autoChessGameStatus : " + _autoChessGameStatus);
      SuperFunction.Instance.DispatchEvent (APIGame.Instance ().gameObject, AUTOCHESS_GAME_STATUS,
        _autoChessGameStatus);
    }
  }

  private ClickMask _clickMask;

  /// <summary>
  /// Creates the pooled lists and finds the scene's ClickMask, adding the component when it is
  /// missing. InitComments must run before InitFixactionUI, because the latter writes into the
  /// texts the former assigns. On iPad the formation panel and map scale to 1.2, and
  /// _baseFormationScale keeps that value so ChangeCombatViewArea scales relative to it.
  /// </summary>
  public override void Init ()
  {
    base.Init ();
    viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
    _playerInfoItems = new List<AutoChessPlayerInfoItem> ();
    _raidingCardItems = new List<GameObject> ();
    _groupMaterialsCards = new List<AutoChessCardItem> ();
    _groupTargetCards = new List<AutoChessCardItem> ();
    _reportLeftDpsItems = new List<AutoChessDpsItem> ();
    _reportRightDpsItems = new List<AutoChessDpsItem> ();
    _energyList = new List<Image> ();
    _clickMask = GameObject.Find ("ClickMask").GetComponent<ClickMask> ();
    if (_clickMask == null)
      _clickMask = GameObject.Find ("ClickMask").AddComponent<ClickMask> ();

    InitComments ();
    InitFixactionUI ();
    if (APIGame.viewManager.isIpad) {
      _baseFormationScale = new Vector3 (1.2f, 1.2f, 1.2f);
      _autoChessFormation.mapScale = new Vector3 (1.2f, 1.2f, 1.2f);
      _formationPanel.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
    }
  }

  /// <summary>
  /// _viewModel and _selectCards are set before autoChessStatusVo is read, because its getter uses
  /// both. The current hand limit and formation count become the baselines RefreshRoundPop compares
  /// against, so the first pop-up shows no gain. The phase timer starts from timeTillNextPhase in
  /// milliseconds, shown as whole seconds: 30500 shows 30.
  /// </summary>
  public override void RefreshData (object data)
  {
    base.RefreshData (data);
    _viewModel = APIGame.viewModelManager.autoChessViewModel;
    _selectCards = _viewModel.CombineSelectCards;
    if (autoChessStatusVo == null) return;
    _handCardMaxCount = autoChessStatusVo.mySelfBattlePlayerVo.maxHandCards;
    _formationMaxCount = autoChessStatusVo.mySelfBattlePlayerVo.formation.Count;
    _oldBattlePlayerVos = autoChessStatusVo.battle.players;
    InitPlayerInfos ();
    InitFormationData ();
    // Empties the board and places the player's saved formation before the full refresh draws
    // everything else.
    _autoChessFormation.ClearHeroCard ();
    _autoChessFormation.AddAttackerRoleToMap (autoChessStatusVo.mySelfBattlePlayerVo.formation);
    Refresh ();
    RefreshRoundPop ();
    autoChessGameStatus = AutoChessGameStatus.PREPARING;
    _phaseTimeText.text = (autoChessStatusVo.battle.timeTillNextPhase / 1000).ToString ();
  }

  /// <summary>
  /// Hides the shared header while this view is up (OnExit shows it again) and hides both countdown
  /// labels while the guide is active.
  /// </summary>
  public override void OnEnter ()
  {
    base.OnEnter ();
    APIGame.audioManager.PlayBGM ("bgm_pvp");
    SetRefrenceResolution ();
    APIGame.viewManager.GetView<HeaderView> ().gameObject.SetActive (false);
    RoundEffectChange ();
    _raidingPhaseTimeText.transform.parent.gameObject.SetActive (!IsGuide ());
    _phaseTimeText.transform.parent.gameObject.SetActive (!IsGuide ());
  }

  /// <summary>
  /// Gives the front canvas a 1334×750 reference resolution. OnExit calls the base version to put
  /// the default back.
  /// </summary>
  public override void SetRefrenceResolution()
  {
    FrontUiCanvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1334, 750);
  }

  /// <summary>
  /// Restores the base reference resolution before the base exit. Reset then returns rows, panels
  /// and flags to their starting state so the next RefreshData begins clean.
  /// </summary>
  public override void OnExit ()
  {
    base.SetRefrenceResolution();
    base.OnExit ();
    APIGame.viewManager.GetView<HeaderView> ().gameObject.SetActive (true);
    _deckBar.Cleanup ();
    Reset ();
  }

  private float myWinningStreakScale = 1;
  private float opponentWinningStreakScale = 1;

  /// <summary>
  /// Starts the total-report watcher, binds the button handlers and subscribes to view-model and
  /// SuperFunction events. RemoveListener undoes each of these, and the two lists must stay in step
  /// or handlers stack up. The hero-card click on the APIGame object reuses CardSelect, so tapping
  /// a board hero adds it to the combine selection just like a hand card.
  /// </summary>
  public override void AddListener ()
  {
    base.AddListener ();
    _totalReportCoroutine = StartCoroutine (WaitShowTotalReport ());

    UIEventTrigger.Get (_mapBtn).onClick = OnMapClick;
    UIEventTrigger.Get (_setBtn).onClick = OnSetClick;
    UIEventTrigger.Get (_readyBtn).onClick = OnReadyClick;
    UIEventTrigger.Get (_helpBtn).onClick = OnHelpClick;
    UIEventTrigger.Get (_raidingOkBtn).onClick = OnRaidingOkClick;
    UIEventTrigger.Get (_groupCloseBtn).onClick = OnGroupCloseClick;
    UIEventTrigger.Get (_tipBtn).onClick = OnTipInfoClick;
    _viewModel.AutoChessDataChange += AutoChessDataChange;
    _viewModel.AutoChessBattleStatusChange += AutoChessBattleStatusChange;
    _viewModel.AutoChessCombatActions += AutoChessCombatActions;
    if (_autoChessFormation != null) _autoChessFormation.AddListener ();

    SuperFunction.Instance.AddEventListener<BattleCardVO> (_deckBar.gameObject, "CARD_ITEM_SELECT", CardSelect);
    SuperFunction.Instance.AddEventListener<BattleCardVO> (_deckBar.gameObject, "CARD_ITEM_UNSELECT", CardUnSelect);
    SuperFunction.Instance.AddEventListener<BattleCardVO> (_deckBar.gameObject, "HAND_CARD_CHANGED_ABANDON",
      HandCardAbandon);
    SuperFunction.Instance.AddEventListener<BattleCardVO> (_deckBar.gameObject, "HAND_CARD_CHANGED_RECALL",
      HandCardRecall);
    SuperFunction.Instance.AddEventListener<CombatAutoChessRoleStatusVO> (_hexContainer.gameObject,
      "CHESS_ROLE_STATUS_CHANGE", CombatRoleStatusChange);
    SuperFunction.Instance.AddEventListener (_hexContainer.gameObject, "AUTO_CHESS_COMBAT_END",
      AutoChessCombatEnd);
    SuperFunction.Instance.AddEventListener<BattleCardVO> (APIGame.Instance ().gameObject, "AUTO_CHESS_HERO_CARD_CLICK",
      CardSelect);
    SuperFunction.Instance.AddEventListener (APIGame.Instance ().gameObject, AUTOCHESS_FORMATION_CHANGE,
      FormationChange);
    SuperFunction.Instance.AddEventListener (_clickMask.gameObject, "getMouseButtonDownEvent", MouseDown);
  }

  /// <summary>
  /// Stops the total-report coroutine, unbinds what AddListener bound and clears the countdown
  /// interval (timerId -1 means none is running). It also calls QueueAction.CleanOrNext(true).
  /// </summary>
  public override void RemoveListener ()
  {
    base.RemoveListener ();
    if (_totalReportCoroutine != null) {
      StopCoroutine (_totalReportCoroutine);
      _totalReportCoroutine = null;
    }

    UIEventTrigger.Get (_mapBtn).onClick = null;
    UIEventTrigger.Get (_setBtn).onClick = null;
    UIEventTrigger.Get (_readyBtn).onClick = null;
    UIEventTrigger.Get (_helpBtn).onClick = null;
    UIEventTrigger.Get (_raidingOkBtn).onClick = null;
    UIEventTrigger.Get (_groupCloseBtn).onClick = null;
    UIEventTrigger.Get (_tipBtn).onClick = null;
    _viewModel.AutoChessDataChange -= AutoChessDataChange;
    _viewModel.AutoChessBattleStatusChange -= AutoChessBattleStatusChange;
    _viewModel.AutoChessCombatActions -= AutoChessCombatActions;
    if (_autoChessFormation != null) _autoChessFormation.RemoveListener ();

    if (timerId != -1) {
      Utils.ClearInterval (timerId);
      timerId = -1;
    }

    QueueAction.Instance.CleanOrNext (true);

    SuperFunction.Instance.RemoveEventListener<BattleCardVO> (_deckBar.gameObject, "CARD_ITEM_SELECT", CardSelect);
    SuperFunction.Instance.RemoveEventListener<BattleCardVO> (_deckBar.gameObject, "CARD_ITEM_UNSELECT", CardUnSelect);
    SuperFunction.Instance.RemoveEventListener<BattleCardVO> (_deckBar.gameObject, "HAND_CARD_CHANGED_ABANDON",
      HandCardAbandon);
    SuperFunction.Instance.RemoveEventListener<BattleCardVO> (_deckBar.gameObject, "HAND_CARD_CHANGED_RECALL",
      HandCardRecall);
    SuperFunction.Instance.RemoveEventListener<CombatAutoChessRoleStatusVO> (_hexContainer.gameObject,
      "CHESS_ROLE_STATUS_CHANGE", CombatRoleStatusChange);
    SuperFunction.Instance.RemoveEventListener (_hexContainer.gameObject, "AUTO_CHESS_COMBAT_END",
      AutoChessCombatEnd);
    SuperFunction.Instance.RemoveEventListener<BattleCardVO> (APIGame.Instance ().gameObject,
      "AUTO_CHESS_HERO_CARD_CLICK", CardSelect);
    SuperFunction.Instance.RemoveEventListener (APIGame.Instance ().gameObject, AUTOCHESS_FORMATION_CHANGE,
      FormationChange);
    SuperFunction.Instance.RemoveEventListener (_clickMask.gameObject, "getMouseButtonDownEvent", MouseDown);
  }

  /// <summary>
  /// Wires fields to the prefab's UIComponents arrays by fixed index, so these indexes must match
  /// the prefab layout. DeckTrash is created and initialised before DeckBar so it can be passed to
  /// SetTrash. The prefab's first player row, DPS rows, raiding card and combine cards become
  /// element 0 of their pools, and later elements are clones. Starting positions of the player row,
  /// raiding card, formation root and timer are cached for later resets.
  /// </summary>
  private void InitComments ()
  {
    _hexContainer = uiComponents.objs[0];
    _autoChessFormation = _hexContainer.AddComponent<AutoChessFormation> ();
    _roundPopRoot = uiComponents.objs[1];
    _roundPopRoot.SetActive (false);
    _playerInfoRoot = uiComponents.objs[2];
    _topRootObj = uiComponents.objs[3];
    _iconContainer = uiComponents.objs[4];
    _selectHeroIconPrefab = uiComponents.objs[5];
    _reportRoot = uiComponents.objs[6];
    _raidingRoot = uiComponents.objs[7];
    var deckBarGo = uiComponents.objs[8];
    var deckTrashGo = uiComponents.objs[9];
    _deckTrash = deckTrashGo.AddComponent<DeckTrash>();
    _deckTrash.Initialize();
    _deckBar = deckBarGo.AddComponent<DeckBar> ();
    _deckBar.Initialize ();
    _deckBar.SetTrash(_deckTrash);
    _deckBar.SetDealStartGameObject (uiComponents.objs[17]);
    _readyBtnText = uiComponents.texts[0] as UIText;
    _sameHeroText = uiComponents.texts[1] as UIText;
    _phaseTimeText = uiComponents.texts[2] as UIText;
    _battleIdText = uiComponents.texts[3] as UIText;
    _resultImg = uiComponents.images[0];
    _scoreImg = uiComponents.images[1];
    _scoreImg.gameObject.SetActive (false);
    _mapBtn = uiComponents.buttons[0] as UIButton;
    _setBtn = uiComponents.buttons[1] as UIButton;
    _readyBtn = uiComponents.buttons[2] as UIButton;
    _helpBtn = uiComponents.buttons[3] as UIButton;
    _biaoObj = _playerInfoRoot.GetComponent<UIComponents> ().objs[0];
    _playerInfoItem = _playerInfoRoot.GetComponent<UIComponents> ().objs[1];
    _oldPlayerItemPos = _playerInfoItem.transform.localPosition;
    // The extra unit leaves a one-unit gap between stacked rows. Row i sits at the template y
    // minus i times this height.
    _playerInfoItemHeight = _playerInfoItem.GetComponent<RectTransform> ().GetHeight () + 1;
    var item = _playerInfoItem.AddComponent<AutoChessPlayerInfoItem> ();
    item.Init (OnLookLastFormationClick);
    _playerInfoItems.Add (item);
    var reportUiComponents = _reportRoot.GetComponent<UIComponents> ();
    _reportScoreText = reportUiComponents.texts[0] as UIText;
    _reportYouText = reportUiComponents.texts[1] as UIText;
    _reportEnemyText = reportUiComponents.texts[3] as UIText;
    _reportResultText = reportUiComponents.texts[2] as UIText;
    _reportBg = reportUiComponents.images[0];
    _reportBgOriHeight = _reportBg.rectTransform.GetHeight ();
    _reportLeftDpsItem = reportUiComponents.objs[0];
    _reportLeftDpsItems.Add (_reportLeftDpsItem.AddComponent<AutoChessDpsItem> ().Init ());
    _reportRightDpsItem = reportUiComponents.objs[1];
    _reportRightDpsItems.Add (_reportRightDpsItem.AddComponent<AutoChessDpsItem> ().Init ());
    var raidingUiComponents = _raidingRoot.GetComponent<UIComponents> ();
    _raidingTitle = raidingUiComponents.texts[0] as UIText;
    _raidingBtnText = raidingUiComponents.texts[1] as UIText;
    _raidingStatusText = raidingUiComponents.texts[2] as UIText;
    _raidingTipText = raidingUiComponents.texts[3] as UIText;
    _raidingPhaseTimeText = raidingUiComponents.texts[4] as UIText;
    _raidingTitle1 = raidingUiComponents.texts[5] as UIText;
    _raidingOkBtn = raidingUiComponents.buttons[0] as UIButton;
    _raidingCardItem = raidingUiComponents.objs[0];
    _raidingCardItemPos = _raidingCardItem.transform.localPosition;
    _raidingCardItemParent = raidingUiComponents.objs[1];
    _groupRoot = uiComponents.objs[10];
    var groupUiComponents = _groupRoot.GetComponent<UIComponents> ();
    _groupBigCardItem = groupUiComponents.objs[0];
    _groupSmallCardItem = groupUiComponents.objs[1];
    _groupTitleText = groupUiComponents.texts[0] as UIText;
    _groupTipText = groupUiComponents.texts[1] as UIText;
    _groupTip1Text = groupUiComponents.texts[2] as UIText;
    _groupImg = groupUiComponents.images[0];
    _groupCloseBtn = groupUiComponents.buttons[0] as UIButton;
    // The small card template is pool entry 0 for combine materials. Clicking one cancels that
    // card's selection.
    _groupMaterialsCards.Add (_groupSmallCardItem.AddComponent<AutoChessCardItem> ().Init (CombinableSelectCancle));
    _roleModelLayer = uiComponents.objs [11];
    _roleModelLayer.SetActive (false);
    var roleModelUiComponents = _roleModelLayer.GetComponent<UIComponents>();
    _roleModelheroHp = roleModelUiComponents.objs[0];
    selfRolePosList.Add (roleModelUiComponents.objs [3]);
    selfRolePosList.Add (roleModelUiComponents.objs [4]);
    selfRolePosList.Add (roleModelUiComponents.objs [5]);
    selfRolePosList.Add (roleModelUiComponents.objs [6]);
    selfRolePosList.Add (roleModelUiComponents.objs [7]);
    selfRolePosList.Add (roleModelUiComponents.objs [8]);
    opponentRolePosList.Add (roleModelUiComponents.objs [9]);
    opponentRolePosList.Add (roleModelUiComponents.objs [10]);
    opponentRolePosList.Add (roleModelUiComponents.objs [11]);
    opponentRolePosList.Add (roleModelUiComponents.objs [12]);
    opponentRolePosList.Add (roleModelUiComponents.objs [13]);
    opponentRolePosList.Add (roleModelUiComponents.objs [14]);
    // The big card template is pool entry 0 for combine results. Clicking one calls
    // CombinableCallBack with that formula's id.
    _groupTargetCards.Add (_groupBigCardItem.AddComponent<AutoChessCardItem> ().Init (CombinableCallBack));
    _rightRootObj = _groupRoot.transform.parent.gameObject;
    _formationRootObj = uiComponents.objs[14];
    _formationPos = _formationRootObj.transform.localPosition;
    var roundPopRoot = _roundPopRoot.GetComponent<UIComponents> ();
    _tipPopText = roundPopRoot.texts[0] as UIText;
    _tip1PopText = roundPopRoot.texts[1] as UIText;
    _tip2PopText = roundPopRoot.texts[2] as UIText;
    _tip3PopText = roundPopRoot.texts[3] as UIText;
    var topRootObj = _topRootObj.GetComponent<UIComponents> ();
    _maxHandCardNumText = topRootObj.texts[0] as UIText;
    _maxFormationNumText = topRootObj.texts[1] as UIText;
    _resultTitleText = topRootObj.texts[2] as UIText;
    _resultNumText = topRootObj.texts[3] as UIText;
    _scoreText = topRootObj.texts[4] as UIText;
    // Ten energy pips, in the order RoundEffectChange reads them: 0–1 for the 2-round cycle, 2–6
    // for the 5-round cycle and 7–9 for the 3-round cycle.
    _energyList = topRootObj.images.ToList ();
    _maxCardsEffect = topRootObj.objs[0];
    _maxMasterEffect = topRootObj.objs[1];
    _raidingTipEffect = topRootObj.objs[2];
    _tipRoot = topRootObj.objs[3];
    _handcardEft = topRootObj.objs[4];
    _raidingEft = topRootObj.objs[5];
    _monsterEft = topRootObj.objs[6];
    _tipBtn = topRootObj.buttons[0];
    var tipsUiCompoents = _tipRoot.GetComponent<UIComponents>();
    _tipRoundText = tipsUiCompoents.texts[6] as UIText;
    _tipHandCardText1 = tipsUiCompoents.texts[0] as UIText;
    _tipHandCardText2 = tipsUiCompoents.texts[1] as UIText;
    _tipMonstorText1 = tipsUiCompoents.texts[2] as UIText;
    _tipMonstorText2 = tipsUiCompoents.texts[3] as UIText;
    _tipRaidingText1 = tipsUiCompoents.texts[4] as UIText;
    _tipRaidingText2 = tipsUiCompoents.texts[5] as UIText;
    _sameHeroGO = uiComponents.objs[12];
    _moveTargetPos = uiComponents.objs[13];
    _fightRootObj = uiComponents.objs[15];
    var fightLeftObj = _fightRootObj.GetComponent<UIComponents> ().objs[0];
    var fightLeftUiComponents = fightLeftObj.GetComponent<UIComponents> ();
    var fightRightObj = _fightRootObj.GetComponent<UIComponents> ().objs[1];
    var fightRightUiComponents = fightRightObj.GetComponent<UIComponents> ();
    _fightLeftHeadImg = fightLeftUiComponents.images[0];
    _fightLeftFrameImg = fightLeftUiComponents.images[1];
    _fightLeftLevelImg = fightLeftUiComponents.images[2];
    _fightRightHeadImg = fightRightUiComponents.images[0];
    _fightRightFrameImg = fightRightUiComponents.images[1];
    _fightRightLevelImg = fightRightUiComponents.images[2];
    _fightLeftText = fightLeftUiComponents.texts[0] as UIText;
    _fightRightText = fightRightUiComponents.texts[0] as UIText;
    _formationPanel = uiComponents.objs[16];
    _tipPopObj = uiComponents.objs[18];
    _tipToggle = uiComponents.toggles[0];
    _tipText = uiComponents.texts[4] as UIText;
    _timeAnimationObj = uiComponents.objs[19];
    _timeAnimationObjParent = _timeAnimationObj.transform.parent;
    _timeOriPos = _timeAnimationObj.transform.localPosition;

    _timeAnimator = _timeAnimationObj.GetComponent<Animator> ();
    _timeEffectObj = uiComponents.objs[20];
    _timeEffect1Obj = uiComponents.objs[21];
    // Local position the timer slides to while the combat layout is active.
    _timeTargetPos = uiComponents.objs[23].transform.localPosition;
  }

  /// <summary>
  /// Fills fixed localized labels once. Half a second later, once the text's preferredWidth is
  /// available, the same-hero badge is resized to that width plus 88, by 49.
  /// </summary>
  private void InitFixactionUI ()
  {
    _raidingBtnText.text = APIGame.LOC_TEXT ("BASIC_TEACHING_006");
    _groupTipText.text = APIGame.LOC_TEXT ("AUTOCHESS_06");
    _groupTip1Text.text = APIGame.LOC_TEXT ("AUTOCHESS_14");
    _groupTitleText.text = APIGame.LOC_TEXT ("AUTOCHESS_15");
    _readyBtnText.text = APIGame.LOC_TEXT_N("AUTOCHESS_22");
    _sameHeroText.text = APIGame.LOC_TEXT ("AUTOCHESS_34");
    _raidingStatusText.text = APIGame.LOC_TEXT ("AUTOCHESS_37");
    _raidingTipText.text = APIGame.LOC_TEXT ("AUTOCHESS_25");
    _raidingTitle.text = APIGame.LOC_TEXT ("AUTOCHESS_38");
    _tipHandCardText2.text = APIGame.LOC_TEXT ("AUTOCHESS_44", 2, 1);
    _tipMonstorText2.text = APIGame.LOC_TEXT ("AUTOCHESS_46", 5, 1);
    _tipRaidingText1.text = APIGame.LOC_TEXT ("AUTOCHESS_30");
    _tipRaidingText2.text = APIGame.LOC_TEXT ("AUTOCHESS_47", 3);
    Utils.SetTimeout (() =>
    {
      _sameHeroGO.GetComponent<RectTransform> ().sizeDelta =
        new Vector2 (_sameHeroText.preferredWidth + 88.0f, 49);
    }, 0.5f);
  }

  /// <summary>
  /// Raised by the view model with combat actions. The coroutine waits for the versus banner, then
  /// announces FIGHTING and waits for the report.
  /// </summary>
  private void AutoChessCombatActions ()
  {
    autoChessCombatCoroutine = StartCoroutine (WaitShowCombat ());
  }

  private void AutoChessDataChange ()
  {
    Refresh ();
  }

  /// <summary>
  /// Closes any ready-warning window, last-formation tip, map view and settings view first, so no
  /// overlay from the previous phase stays open.
  /// </summary>
  private void AutoChessBattleStatusChange ()
  {
    ArrowMesh.Instence ().Hidden ();
    var misoperationSmallWindowView = APIGame.viewManager.GetView<MisoperationSmallWindowView>();
    if (misoperationSmallWindowView != null && misoperationSmallWindowView.gameObject.activeSelf)
    {
      misoperationSmallWindowView.ForceClose();
    }
    APIGame.tipsManager.RemoveTips<AutoLastFormationTipsView> ();
    APIGame.viewManager.RemoveView<AutoChessMapView> ();
    APIGame.viewManager.RemoveView<CombatSetingView> ();
    switch (autoChessStatusVo.battle.status) {
      // PREPARING dispatches the timeout event with false and hides the report. It also clears the
      // combine selection, re-enables ready and restores the layout, effects and rows. A tenth of
      // a second later it signals the guide.
      case BattleStatus.PREPARING:
        SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, AUTOCHESS_PREPARING_TIMEOUT, false);
        _phaseTimeText.transform.parent.gameObject.SetActive (true && !IsGuide ());
        _reportRoot.SetActive (false);
        _timeAnimationObj.transform.SetParent (_timeAnimationObjParent, false);
        _selectCards.Clear ();
        ReadyBtnDisable (false);
        RefreshRoundPop ();
        ChangeCombatViewArea (false);
        RoundEffectChange ();
        _biaoObj.gameObject.SetActive (false);
        _playerInfoItems.ForEach (x => x.SetAttackTagActive (false));
        RefreshPlayerInfos ();
        autoChessGameStatus = AutoChessGameStatus.PREPARING;
        Utils.SetTimeout (() =>
        {
          SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "guideSuccessEvent");
        }, 0.1f);
        break;
      // FIGHTING hides the tips and attack markers and sets _combatFlow. _showCombat stays false
      // until the one-second versus banner ends, and PreparingCombat lays out the role models.
      case BattleStatus.FIGHTING:
        APIGame.audioManager.StopSoundFx("autochess_qipaigundong", "autochess_qipaigundong");
        _tipRoot.gameObject.SetActive (false);
        _playerInfoItems.ForEach (x => x.SetAttackTagActive (false));
        _biaoObj.gameObject.SetActive (false);
        _combatFlow = true;
        _showCombat = false;
        RefreshFightRoundPop(true, () => {
          _showCombat = true;
        });
        ChangeCombatViewArea (true);
        PreparingCombat();
        autoChessGameStatus = AutoChessGameStatus.FIGHTING;
        break;
      // RAIDING clears hand-off markers and the selection and hides the preparing timer and
      // report. It then shows the round pop-up and signals the guide after one second.
      case BattleStatus.RAIDING:
        _playerInfoItems.ForEach (x => x.RefreshHandOff (false));
        _phaseTimeText.transform.parent.gameObject.SetActive (false);
        _selectCards.Clear ();
        _reportRoot.SetActive (false);
        _timeAnimationObj.transform.SetParent (_timeAnimationObjParent, false);
        RefreshRoundPop ();
        ChangeCombatViewArea (false);
        autoChessGameStatus = AutoChessGameStatus.RAIDING;
        Utils.SetTimeout (() =>
        {
          SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "guideSuccessEvent");
        }, 1f);
        break;
      // The field is written directly, so no AUTOCHESS_GAME_STATUS event is sent for OVER.
      // WaitShowTotalReport reads the status from the battle data instead.
      case BattleStatus.OVER:
        _autoChessGameStatus = AutoChessGameStatus.OVER;
        break;
    }
  }

  /// <summary>
  /// Guide flag from the view model. When true, OnEnter hides the countdown labels and RefreshText
  /// starts no timer.
  /// </summary>
  bool IsGuide()
  {
    return AutoChessViewModel.GUIDE_TAG;
  }
  /// <summary>
  /// Waits until the versus banner has finished, then announces FIGHTING and starts waiting for
  /// combat playback to end. AutoChessCombatEnd stops this coroutine if it is still running.
  /// </summary>
  private IEnumerator WaitShowCombat ()
  {
    yield return new WaitUntil (ShowCombat);
    autoChessGameStatus = AutoChessGameStatus.FIGHTING;
    _reportCoroutine = StartCoroutine (WaitRefresh ());
  }

  private bool ShowCombat ()
  {
    return _showCombat;
  }

  private Coroutine _reportCoroutine;

  /// <summary>
  /// WaitUntil checks every frame until the formation stops reporting Combating. Then it draws the
  /// report, which also clears _combatFlow.
  /// </summary>
  private IEnumerator WaitRefresh ()
  {
    Log.Debug ("WaitRefresh showReport");
    yield return new WaitUntil (CombatEnd);

    RefreshReport ();
    Log.Debug ("WaitRefresh showReport end");
  }

  private Coroutine _totalReportCoroutine;

  /// <summary>
  /// Runs for the whole time the view is listening. Once the battle is OVER and no combat playback
  /// is pending, it removes this view and opens the total report. If the round report is on screen,
  /// it waits 2 seconds first so the report can be read.
  /// </summary>
  private IEnumerator WaitShowTotalReport ()
  {
    yield return new WaitUntil (ShowTotalReport);
    float delay = !_reportRoot.activeSelf ? 0 : 2f;
    Utils.SetTimeout (() =>
    {
      APIGame.viewManager.RemoveView<AutoChessFightView> ();
      APIGame.viewManager.ShowView<AutoChessTotalReport> ();
    }, delay);
  }

  /// <summary>
  /// Full redraw used on load and on data change. RefreshFormation is passed possibleNewCard true
  /// here, telling the board that newly dealt cards may be present.
  /// </summary>
  private void Refresh ()
  {
    RefreshText ();
    RefreshPlayerInfos ();
    RefreshCompoundInfo ();
    RefreshFormation (false, true);
    RefreshRaidingCards ();
    RefreshDoubleWinOrDefault ();
    CheckSameHero ();
  }

  /// <summary>
  /// Formation edits run the partial refresh: combine proposals, the forbidden-card badge, and the
  /// board without the new-card flag.
  /// </summary>
  private void FormationChange (int _index)
  {
    RefreshCompoundInfo ();
    CheckSameHero ();
    RefreshFormation (false, false);
  }

  /// <summary>
  /// Any press on the click mask closes the tips panel that the tip button opens.
  /// </summary>
  private void MouseDown (int _index)
  {
    _tipRoot.SetActive (false);
  }

  /// <summary>
  /// Shows the same-hero badge when at least one formation card is marked forbidden. An empty
  /// formation hides it.
  /// </summary>
  private void CheckSameHero ()
  {
    var b = false;
    var formations = autoChessStatusVo.mySelfBattlePlayerVo.formation;
    foreach (var vo in formations) {
      if (vo.forbidden) {
        b = true;
        break;
      }
    }

    _sameHeroGO.SetActive (b);
  }

  /// <summary>
  /// Only the fight case acts. It fills both portraits and names from the player's and opponent's
  /// actor info and clears the level sprites. It shows the banner for one second, then hides it and
  /// runs the callback. With bFight false the callback is never invoked.
  /// </summary>
  private void RefreshFightRoundPop (bool bFight, Action callback)
  {
    if (bFight) {
      var leftVo = autoChessStatusVo.mySelfBattlePlayerVo.actorInfo;
      var rightVo = autoChessStatusVo.mySelfBattlePlayerVo.opponent.actorInfo;
      _fightLeftHeadImg.SetSprite (leftVo.headerImage);
      _fightLeftFrameImg.SetSprite (leftVo.borderImage);
      _fightLeftLevelImg.SetSprite (String.Empty);
      _fightRightHeadImg.SetSprite (rightVo.headerImage);
      _fightRightFrameImg.SetSprite (rightVo.borderImage);
      _fightRightLevelImg.SetSprite (String.Empty);
      
      _fightLeftText.text = leftVo.name;
      _fightRightText.text = rightVo.name;
      
      APIGame.audioManager.PlaySoundFx("autochess_fight_in", "autochess_fight_in", false, 0);
      _fightRootObj.SetActive (true);
      Utils.SetTimeout (() =>
      {
        _fightRootObj.SetActive (false);
        callback?.Invoke ();
      }, 1.0f);
    }
  }

  /// <summary>
  /// Builds the round pop-up. The raiding line shows every third round. The hand-limit and
  /// formation lines show only the gain since the stored baseline, which is then updated: a limit
  /// going from 5 to 6 shows 1 once, and the next pop-up hides the line. After 2 seconds the pop-up
  /// closes and the status becomes DEAL_START.
  /// </summary>
  private void RefreshRoundPop ()
  {
    var bTip = autoChessStatusVo.battle.round % 3 == 0;
    _tipPopText.text = APIGame.LOC_TEXT ("AUTOCHESS_21", autoChessStatusVo.battle.round);
    _tip1PopText.text = APIGame.LOC_TEXT ("AUTOCHESS_30");
    _tip1PopText.gameObject.SetActive (bTip);
    if (autoChessStatusVo.mySelfBattlePlayerVo.maxHandCards != _handCardMaxCount) {
      _tip2PopText.text =
        APIGame.LOC_TEXT ("AUTOCHESS_31", autoChessStatusVo.mySelfBattlePlayerVo.maxHandCards - _handCardMaxCount);
      _tip2PopText.gameObject.SetActive (true);
      _handCardMaxCount = autoChessStatusVo.mySelfBattlePlayerVo.maxHandCards;
    } else {
      _tip2PopText.gameObject.SetActive (false);
    }

    if (autoChessStatusVo.mySelfBattlePlayerVo.formation.Count != _formationMaxCount) {
      _tip3PopText.text =
        APIGame.LOC_TEXT ("AUTOCHESS_32",
          autoChessStatusVo.mySelfBattlePlayerVo.formation.Count - _formationMaxCount);
      _tip3PopText.gameObject.SetActive (true);
      _formationMaxCount = autoChessStatusVo.mySelfBattlePlayerVo.formation.Count;
    } else {
      _tip3PopText.gameObject.SetActive (false);
    }

    APIGame.audioManager.PlaySoundFx("autochess_round_in", "autochess_round_in", false, 0);
    _roundPopRoot.SetActive (true);
    Utils.SetTimeout (() =>
    {
      _roundPopRoot.SetActive (false);
      autoChessGameStatus = AutoChessGameStatus.DEAL_START;
    }, 2.0f);
  }

  /// <summary>
  /// In the raiding phase, resets the selection and fans out the opponent's hand, cloning the card
  /// template when the pool is short. Pooled cards beyond the hand size stay hidden by
  /// ResetRaidingData. Outside raiding the panel is hidden.
  /// </summary>
  private void RefreshRaidingCards ()
  {
    if (autoChessStatusVo.isRaidingPhase ()) {
      ResetRaidingData ();

      if (autoChessStatusVo.mySelfBattlePlayerVo.opponent != null) {
        var bpVo = autoChessStatusVo.mySelfBattlePlayerVo.opponent;
        _raidingTitle1.text = APIGame.LOC_TEXT ("AUTOCHESS_09", bpVo.actorInfo.name);
        for (int i = 0; i < bpVo.handCards.Count; i++) {
          if (_raidingCardItems.Count <= i) {
            var raidingCardItem = UnityEngine.Object.Instantiate (_raidingCardItem, _raidingCardItemParent.transform);
            _raidingCardItems.Add (raidingCardItem);
          }
          DisposeRaidingCardItemTransform (i, bpVo.handCards.Count);
          RefreshRaidingCard (_raidingCardItems[i], bpVo.handCards[i]);
        }
      }

      APIGame.audioManager.PlaySoundFx("autochess_qianpai", "autochess_qianpai", false, 0);
      _raidingRoot.SetActive (true);
    } else {
      _raidingRoot.SetActive (false);
    }
  }

  /// <summary>
  /// Hides all raiding cards and the post-rob texts, and shows the titles and the OK button. A
  /// previously chosen card goes back to its base position and tweens to 0.8 scale. OK stays
  /// disabled until a card is picked.
  /// </summary>
  private void ResetRaidingData ()
  {
    _raidingCardItems.ForEach (x => x.SetActive (false));
    _raidingStatusText.gameObject.SetActive (false);
    _raidingTipText.gameObject.SetActive (false);
    _raidingTitle.gameObject.SetActive (true);
    _raidingTitle1.gameObject.SetActive (true);
    _raidingOkBtn.gameObject.SetActive (true);
    if (_curSelectRaidingCardItemObj != null) {
      var iconBgObj = _curSelectRaidingCardItemObj.transform.GetChild (0);
      iconBgObj.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.5f);
      iconBgObj.gameObject.SetActive (false);
      _curSelectRaidingCardItemObj.transform.GetChild (1).DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.5f);
      _curSelectRaidingCardItemObj.transform.localPosition = _raidingCardItemPos;

      _curSelectRaidingCardItemObj = null;
    }

    UIUtils.SetButtonDisable (_raidingOkBtn, true);
  }

  /// <summary>
  /// Spreads cards in 2.5-degree steps centred on zero. With 5 cards the span is 10 degrees, so
  /// index 0 tilts 5, index 2 sits at 0 and index 4 tilts -5.
  /// </summary>
  private void DisposeRaidingCardItemTransform (int index, int count)
  {
    float zAngleTotal = (float)(count - 1) * 2.5f;
    float end = zAngleTotal / 2f - index * 2.5f;
    _raidingCardItems[index].transform.rotation = Quaternion.Euler (0, 0, end);
  }

  private GameObject _curSelectRaidingCardItemObj;

  /// <summary>
  /// Clicking the card already selected does nothing. Otherwise the clicked card is raised by
  /// _curSelectRaidingOffsetY with its highlight child on, every other card drops back to the base
  /// position and loses its highlight, and the opponent's hand card at the same index becomes the
  /// rob target. The lift adds to the current y.
  /// </summary>
  private void OnRaidingCardClick (GameObject go)
  {
    if (_curSelectRaidingCardItemObj == go) return;
    _curSelectRaidingCardItemObj = go;
    for (int i = 0; i < _raidingCardItems.Count; i++) {
      if (go == _raidingCardItems[i]) {
        if (i < autoChessStatusVo.mySelfBattlePlayerVo.opponent.handCards.Count) {
          _curSelectRaidingCardVo = autoChessStatusVo.mySelfBattlePlayerVo.opponent.handCards[i];
        }

        go.transform.localPosition = new Vector3 (go.transform.localPosition.x,
          go.transform.localPosition.y + _curSelectRaidingOffsetY,
          go.transform.localPosition.z);
        _raidingCardItems[i].transform.GetChild (0).gameObject.SetActive (true);
      } else {
        _raidingCardItems[i].transform.localPosition = _raidingCardItemPos;
        _raidingCardItems[i].transform.GetChild (0).gameObject.SetActive (false);
      }
    }

    UIUtils.SetButtonDisable (_raidingOkBtn, _curSelectRaidingCardItemObj == null);
  }

  /// <summary>
  /// Draws one raiding card. A joker puts its head image in the frame slot and hides the number,
  /// head and level. Other cards show all three. With bdisableBtn true the click handler is still
  /// attached but ignores clicks, so a robbed card cannot be picked again. The object name carries
  /// the card id.
  /// </summary>
  private void RefreshRaidingCard (GameObject go, BattleCardVO vo, bool bdisableBtn = false, bool bActive = true)
  {
    if (go == null) return;
    var uiComponents = go.GetComponent<UIComponents> ();
    uiComponents.texts[0].text = vo.pokeNumber;
    if (vo.isJoker) {
      uiComponents.images[1].SetSprite (vo.headImg);
      uiComponents.texts[0].gameObject.SetActive (false);
      uiComponents.images[0].enabled = false;
      uiComponents.images[2].gameObject.SetActive (false);
    } else {
      uiComponents.images[0].SetSprite (vo.headImg);
      uiComponents.images[1].SetSprite (vo.frameImg);
      uiComponents.images[2].SetSprite (vo.levelImg);
      uiComponents.texts[0].gameObject.SetActive (true);
      uiComponents.images[0].enabled = true;
      uiComponents.images[2].gameObject.SetActive (true);
    }

    UIEventTrigger.Get (go).onClick = (obj) =>
    {
      if (!bdisableBtn) OnRaidingCardClick (obj);
    };
    go.name = "CardItem_" + vo.id;
    go.SetActive (bActive);
  }

  /// <summary>
  /// Lights energy pips for three repeating cycles of 2, 5 and 3 rounds, using GetDisposeRound so a
  /// cycle's last round shows it full. Round 7 gives positions 1, 2 and 1, which light pip 1, pips
  /// 5–6 and pip 9. Each cycle's highlight effect shows when the round is a multiple of its length,
  /// and three flash effects play for 0.8 seconds.
  /// </summary>
  private void RoundEffectChange ()
  {
    var round = GetDisposeRound (2);
    _energyList[0].gameObject.SetActive (round >= 2);
    _energyList[1].gameObject.SetActive (round >= 1);
    round = GetDisposeRound (5);
    _energyList[2].gameObject.SetActive (round >= 5);
    _energyList[3].gameObject.SetActive (round >= 4);
    _energyList[4].gameObject.SetActive (round >= 3);
    _energyList[5].gameObject.SetActive (round >= 2);
    _energyList[6].gameObject.SetActive (round >= 1);
    round = GetDisposeRound (3);
    _energyList[7].gameObject.SetActive (round >= 3);
    _energyList[8].gameObject.SetActive (round >= 2);
    _energyList[9].gameObject.SetActive (round >= 1);

    _maxCardsEffect.gameObject.SetActive (autoChessStatusVo.battle.round % 2 == 0);
    _maxMasterEffect.gameObject.SetActive (autoChessStatusVo.battle.round % 5 == 0);
    _raidingTipEffect.gameObject.SetActive (autoChessStatusVo.battle.round % 3 == 0);
    _handcardEft.SetActive (true);
    _raidingEft.SetActive (true);
    _monsterEft.SetActive (true);
    Utils.SetTimeout (() =>
    {
      _handcardEft.SetActive (false);
      _raidingEft.SetActive (false);
      _monsterEft.SetActive (false);
    }, .8f);
  }

  /// <summary>
  /// _combineIng blocks a second combine request until the selection empties. timerId holds the
  /// countdown interval handle and is -1 when none runs.
  /// </summary>
  private bool _combineIng;
  private long time;
  private long timerId = -1;

  /// <summary>
  /// Writes the battle id, hand limit, formation size and tip texts. Outside the guide it then
  /// starts one one-second countdown, which lives until RemoveListener clears it.
  /// </summary>
  private void RefreshText ()
  {
    _battleIdText.text = autoChessStatusVo.battle.id;
    _scoreText.text = "TODO";
    _maxHandCardNumText.text = autoChessStatusVo.mySelfBattlePlayerVo.maxHandCards.ToString ();
    _maxFormationNumText.text = autoChessStatusVo.mySelfBattlePlayerVo.formation.Count.ToString ();
    _tipRoundText.text = APIGame.LOC_TEXT ("AUTOCHESS_21", autoChessStatusVo.battle.round);
    _tipHandCardText1.text = APIGame.LOC_TEXT ("AUTOCHESS_43", autoChessStatusVo.mySelfBattlePlayerVo.maxHandCards);
    _tipMonstorText1.text = APIGame.LOC_TEXT ("AUTOCHESS_45", autoChessStatusVo.mySelfBattlePlayerVo.formation.Count);
    if (IsGuide()) return;
    if (timerId == -1) {
      timerId = Utils.SetInterval (() =>
        {
          // Each tick takes 1000 ms off the shared battle time and shows whole seconds, clamped at
          // 0 on both timer labels.
          autoChessStatusVo.battle.timeTillNextPhase -= 1000;
          int time = autoChessStatusVo.battle.timeTillNextPhase;
          if (time / 1000 <= 0) {
            _phaseTimeText.text = "0";
            _raidingPhaseTimeText.text = "0";
          } else {
            _phaseTimeText.text = (time / 1000).ToString ();
            _raidingPhaseTimeText.text = (time / 1000).ToString ();
          }

          // Integer division makes this fire from -4000 ms, four ticks after zero. It repeats
          // every tick, calling SendCheckAutoChess, while the battle is not OVER.
          if (time / 1000 <= -4 && _viewModel.autoChessStatusVo.battle.status != BattleStatus.OVER) {
            _viewModel.SendCheckAutoChess ();
          }

          // Countdown effects show only during PREPARING. Every other phase resets them each tick.
          if (autoChessStatusVo.battle.status == BattleStatus.PREPARING) {
            TimeEffect (time);
          } else {
            ResetTimeEffect ();
          }
        },
        1f);
    }
  }

  /// <summary>
  /// Puts the timer text back to normal scale and full opacity, hides both effects and disables the
  /// animator, so TimeEffect can restart it from frame 0.
  /// </summary>
  private void ResetTimeEffect()
  {
    _phaseTimeText.transform.localScale = Vector3.one;
    _phaseTimeText.GetComponent<CanvasGroup>().alpha = 1;
    _timeEffectObj.SetActive(false);
    _timeEffect1Obj.SetActive(false);
    _timeAnimator.enabled = false;
  }
  
  /// <summary>
  /// At 11 seconds or less, the animator starts once from the beginning. At 5.5 seconds or less
  /// (5000 ms gives 5), each tick dispatches the timeout event with true and the urgent effect
  /// replaces the softer one. Between 5.5 and 11 only the softer effect shows. Above 11 nothing
  /// changes.
  /// </summary>
  private void TimeEffect(float time)
  {
    if (time / 1000f <= 11)
    {
      if (!_timeAnimator.enabled)
      {
        _timeAnimator.Play("AutoTimeAni", 0, 0f);
        _timeAnimator.enabled = true;
      }
      
      if (time / 1000 <= 5.5f)
      {
        SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, AUTOCHESS_PREPARING_TIMEOUT, true);
        _timeEffectObj.SetActive(true);
        _timeEffect1Obj.SetActive(false);
      }
      else
      {
        _timeEffectObj.SetActive(false);
        _timeEffect1Obj.SetActive(true);
      }
    }
  }

  /// <summary>
  /// Maps the round to a 1-based position in a cycle of num rounds, turning a zero remainder into
  /// num. Round 10 with num 5 gives 5, and round 11 gives 1. num must not be zero.
  /// </summary>
  private int GetDisposeRound (int num)
  {
    var round = autoChessStatusVo.battle.round % num;
    round = round == 0 ? num : round;
    return round;
  }

  /// <summary>
  /// Makes sure eight row objects exist, stacking each clone one row height below the template.
  /// Rows below maxPlayerAmount get the player at the same index plus attack tags relative to the
  /// opponent. The remaining rows get null. The marker between self and opponent is placed after
  /// 1.1 seconds.
  /// </summary>
  private void InitPlayerInfos ()
  {
    for (int i = 0; i < 8; i++) {
      if (_playerInfoItems.Count <= i) {
        var playerInfoItemTemp = UnityEngine.Object.Instantiate (_playerInfoItem, _playerInfoRoot.transform);
        var pItem = playerInfoItemTemp.GetComponent<AutoChessPlayerInfoItem> ();
        if (pItem == null)
          pItem = playerInfoItemTemp.AddComponent<AutoChessPlayerInfoItem> ();
        pItem.Init (OnLookLastFormationClick);
        pItem.gameObject.transform.localPosition =
          new Vector3 (_oldPlayerItemPos.x, _oldPlayerItemPos.y - _playerInfoItemHeight * i,
            _oldPlayerItemPos.z);
        _playerInfoItems.Add (pItem);
      }

      // Needs an opponent, because its actor id is read for the attack tag.
      if (i < autoChessStatusVo.battle.maxPlayerAmount) {
        _playerInfoItems[i].SetBattlePlayerVo (autoChessStatusVo.battle.players[i]);
        _playerInfoItems[i].RefreshAttackTag(autoChessStatusVo.mySelfBattlePlayerVo.opponent.actorInfo.id, GetEnemyAndSelfOffsetIndex(), _playerInfoItemHeight);
      } else {
        _playerInfoItems[i].SetBattlePlayerVo (null);
      }

      _playerInfoItems[i].RefreshPlayerInfoUI ();
    }

    Utils.SetTimeout (() => { RefreshPlayerInfoTimeTag (); }, 1.1f);
  }

  /// <summary>
  /// During PREPARING only. Rebinds each filled row to fresh player data by actor id and slides it
  /// over one second to its new rank's slot, updating attack tags when the slide ends. The marker
  /// is repositioned at 1.1 seconds, just after the slides finish.
  /// </summary>
  private void RefreshPlayerInfos ()
  {
    if (autoChessStatusVo.battle.status != BattleStatus.PREPARING) return;
    _playerInfoItems.ForEach (x =>
    {
      if (x.battlePlayerVo != null) {
        x.SetBattlePlayerVo (GetPlayerVo (x.battlePlayerVo.actorInfo.id));
        x.RefreshPlayerInfoUI ();
        x.gameObject.transform.DOLocalMove (new Vector3 (_oldPlayerItemPos.x,
          _oldPlayerItemPos.y - _playerInfoItemHeight * GetPlayerVoIndex (x.battlePlayerVo),
          _oldPlayerItemPos.z), 1.0f, false).OnComplete(() =>
        {
          x.RefreshAttackTag (autoChessStatusVo.mySelfBattlePlayerVo.opponent.actorInfo.id,
            GetEnemyAndSelfOffsetIndex (), _playerInfoItemHeight);
        });
      }
    });
    Utils.SetTimeout (() => { RefreshPlayerInfoTimeTag (); }, 1.1f);
  }

  /// <summary>
  /// Row index for a player, matched by actor id among the current players followed by the dead
  /// players. It is -1 when the player is absent.
  /// </summary>
  private int GetPlayerVoIndex (BattlePlayerVO vo)
  {
    var bpVos = autoChessStatusVo.battle.players;
    bpVos.AddRange (autoChessStatusVo.battle.deadPlayers);
    return bpVos.FindIndex (x => x.actorInfo.id == vo.actorInfo.id);
  }

  private BattlePlayerVO GetPlayerVo (string id)
  {
    var bpVos = autoChessStatusVo.battle.players;
    bpVos.AddRange (autoChessStatusVo.battle.deadPlayers);
    return bpVos.Find (x => x.actorInfo.id == id);
  }

  /// <summary>
  /// Signed row distance from self to the opponent: self at 2 and opponent at 5 gives -3.
  /// </summary>
  private int GetEnemyAndSelfOffsetIndex ()
  {
    var selfIndex = GetPlayerVoIndex (GetPlayerVo (autoChessStatusVo.actorInfo.id));
    var enemyIndex =
      GetPlayerVoIndex (GetPlayerVo (autoChessStatusVo.mySelfBattlePlayerVo.opponent.actorInfo.id));
    var offsetIndex = selfIndex - enemyIndex;
    return offsetIndex;
  }

  /// 获取自己和对手的最小固定序号
  private int GetEnemyOriginIndex ()
  {
    var selfIndex = GetPlayerVoIndex (GetPlayerVo (autoChessStatusVo.actorInfo.id));
    var enemyIndex =
      GetPlayerVoIndex (GetPlayerVo (autoChessStatusVo.mySelfBattlePlayerVo.opponent.actorInfo.id));
    // Keeps the upper of the two rows, which is the smaller index.
    var originIndex = selfIndex >= enemyIndex ? enemyIndex : selfIndex;
    return originIndex;
  }

  /// <summary>
  /// Places the marker halfway between the self and opponent rows. Self at 2 and opponent at 5 give
  /// origin row 2 and a half-offset of 1.5 rows, so the marker sits 3.5 row heights below the
  /// template. Without an opponent the marker is left as it was.
  /// </summary>
  private void RefreshPlayerInfoTimeTag ()
  {
    if (autoChessStatusVo.mySelfBattlePlayerVo.opponent != null) {
      var originY = _oldPlayerItemPos.y - _playerInfoItemHeight * GetEnemyOriginIndex ();
      var offsetY = _playerInfoItemHeight * GetEnemyAndSelfOffsetIndex () / 2.0f;
      _biaoObj.transform.localPosition = new Vector3 (_biaoObj.transform.localPosition.x,
        originY - Mathf.Abs (offsetY), _biaoObj.transform.localPosition.z);

      _biaoObj.gameObject.SetActive (true);
      _biaoObj.transform.SetAsLastSibling ();
    }
  }

  /// <summary>
  /// The board is hidden in every phase other than PREPARING, whatever hide says.
  /// </summary>
  private void RefreshFormation (bool hide = false, bool possibleNewCard = false)
  {
    var bHide = autoChessStatusVo.battle.status != BattleStatus.PREPARING ? true : hide;
    _autoChessFormation.RefreshGroup (autoChessStatusVo.mySelfBattlePlayerVo.formation, bHide, possibleNewCard);
  }

  /// <summary>
  /// Draws the last combat result when there is one: win or loss styling, then one DPS row per
  /// attacker and defender card, growing each pool by cloning. Rows take the sorted team entries by
  /// index and find their card by id, so the sorted lists need at least as many entries as the card
  /// lists. The background grows 65.66 per row beyond three, so 5 rows add 131.32. _combatFlow is
  /// cleared even without a result.
  /// </summary>
  private void RefreshReport ()
  {
    if (autoChessStatusVo.lastCombatResult != null) {
      _reportYouText.text = GameData.actor.name;
      _reportEnemyText.text = autoChessStatusVo.lastCombatResult.opponent.name;
      if (autoChessStatusVo.lastCombatResult.combatStatus.win) {
        _reportScoreText.StyleType = UITextStyleType.SEMANTIC_MINED_WIN;
        _reportScoreText.text = APIGame.LOC_TEXT ("MINE_ARENA_017", 0);
        _reportBg.SetSprite ("auto_dps_01");
        _reportResultText.text = APIGame.LOC_TEXT ("COMMON_WIN");
      } else {
        _reportScoreText.StyleType = UITextStyleType.SEMANTIC_MINED_LOSS;
        _reportScoreText.text = APIGame.LOC_TEXT ("MINE_ARENA_018", 0);
        _reportBg.SetSprite ("auto_dps_02");
        _reportResultText.text = APIGame.LOC_TEXT ("COMMON_LOSS");
      }

      _reportLeftDpsItems.ForEach (x => x.gameObject.SetActive (false));
      for (int i = 0; i < autoChessStatusVo.lastCombatResult.attackerCards.Count; i++) {
        if (_reportLeftDpsItems.Count <= i) {
          _reportLeftDpsItems.Add (UnityEngine.Object.Instantiate (_reportLeftDpsItem,
            _reportLeftDpsItem.transform.parent).AddComponent<AutoChessDpsItem> ().Init ());
        }

        var dpsTotal = GetMaxDmgDone ();
        var vod = autoChessStatusVo.lastCombatResult.combatStatus.sortAttackTeam[i];
        var id = vod.id;
        var dmgDone = vod.dmgDone;
        var hp = vod.hp;
        var maxHp = vod.maxHp;
        _reportLeftDpsItems[i].Refresh (
          autoChessStatusVo.lastCombatResult.attackerCards.Find (x => x.id == id),
          dmgDone, hp, dpsTotal, maxHp);
      }

      _reportRightDpsItems.ForEach (x => x.gameObject.SetActive (false));
      for (int i = 0; i < autoChessStatusVo.lastCombatResult.defenderCards.Count; i++) {
        if (_reportRightDpsItems.Count <= i) {
          _reportRightDpsItems.Add (UnityEngine.Object.Instantiate (_reportRightDpsItem,
            _reportRightDpsItem.transform.parent).AddComponent<AutoChessDpsItem> ().Init ());
        }

        var dpsTotal = GetMaxDmgDone ();
        var vod = autoChessStatusVo.lastCombatResult.combatStatus.sortDefenseTeam[i];
        var id = vod.id;
        var dmgDone = vod.dmgDone;
        var hp = vod.hp;
        var maxHp = vod.maxHp;
        _reportRightDpsItems[i].Refresh (
          autoChessStatusVo.lastCombatResult.defenderCards.Find (x => x.id == id),
          dmgDone, hp, dpsTotal, maxHp);
      }

      var count = autoChessStatusVo.lastCombatResult.attackerCards.Count <=
        autoChessStatusVo.lastCombatResult.defenderCards.Count
        ? autoChessStatusVo.lastCombatResult.defenderCards.Count
        : autoChessStatusVo.lastCombatResult.attackerCards.Count;
      var off = (count - 3) * 65.66f;
      _reportBg.rectTransform.SetHeight (_reportBgOriHeight + off);
      _timeAnimationObj.transform.SetParent (_reportRoot.transform, false);
      _reportRoot.SetActive (true);
    }

    _combatFlow = false;
  }

  /// <summary>
  /// Largest damage done by any unit on either side, used as the full-bar reference for every DPS
  /// row. It is 0 when both teams are empty.
  /// </summary>
  private int GetMaxDmgDone ()
  {
    var dpsTotal = 0;
    foreach (var vod in autoChessStatusVo.lastCombatResult.combatStatus.attackTeam) {
      dpsTotal = vod.dmgDone <= dpsTotal ? dpsTotal : vod.dmgDone;
    }

    foreach (var vod in autoChessStatusVo.lastCombatResult.combatStatus.defenseTeam) {
      dpsTotal = vod.dmgDone <= dpsTotal ? dpsTotal : vod.dmgDone;
    }

    return dpsTotal;
  }

  /// <summary>
  /// A losing streak of 2 or more takes priority. Otherwise a winning streak of 2 or more is shown,
  /// each with its own style. When both are below 2 the streak badge is hidden.
  /// </summary>
  private void RefreshDoubleWinOrDefault ()
  {
    if (autoChessStatusVo.mySelfBattlePlayerVo.losingStreak >= 2) {
      _resultTitleText.text = APIGame.LOC_TEXT ("AUTOCHESS_24");
      _resultTitleText.SetStyle (UITextStyleType.CAPTION_DESC_1);
      _resultNumText.SetStyle (UITextStyleType.CAPTION_DESC_1);
      _resultNumText.text =
        APIGame.LOC_TEXT ("GUILD_EXPEDITION_020", autoChessStatusVo.mySelfBattlePlayerVo.losingStreak.ToString ());
      _resultImg.gameObject.SetActive (true);
    } else if (autoChessStatusVo.mySelfBattlePlayerVo.winningStreak >= 2) {
      _resultTitleText.text = APIGame.LOC_TEXT ("AUTOCHESS_23");
      _resultTitleText.SetStyle (UITextStyleType.CAPTION_DESC_4);
      _resultNumText.SetStyle (UITextStyleType.CAPTION_DESC_4);
      _resultNumText.text =
        APIGame.LOC_TEXT ("GUILD_EXPEDITION_020", autoChessStatusVo.mySelfBattlePlayerVo.winningStreak.ToString ());
      _resultImg.gameObject.SetActive (true);
    } else {
      _resultImg.gameObject.SetActive (false);
    }
  }

  /// <summary>
  /// Clears role models, the selection and the report, and restores the layout and the timer's
  /// parent. It hides raiding cards and the marker, puts every row back at its stacked slot, and
  /// clears the combine lock and the timer effects.
  /// </summary>
  private void Reset ()
  {
    _autoChessFormation.ForbiddenHeroClick (false);
    _selectCards.Clear ();
    ReadyBtnDisable (false);
    ClearRoleModel();
    _roleModelLayer.SetActive(false);
    _reportRoot.SetActive (false);
    _timeAnimationObj.transform.SetParent (_timeAnimationObjParent, false);
    ChangeCombatViewArea (false);
    _raidingCardItems.ForEach (x => x.SetActive (false));
    _combatFlow = false;
    _oldBattlePlayerVos = null;
    _biaoObj.gameObject.SetActive (false);
    for (int i = 0; i < _playerInfoItems.Count; i++) {
      _playerInfoItems[i].gameObject.transform.localPosition =
        new Vector3 (_oldPlayerItemPos.x, _oldPlayerItemPos.y - _playerInfoItemHeight * i,
          _oldPlayerItemPos.z);
      _playerInfoItems[i].Reset ();
    }

    _combineIng = false;
    ResetTimeEffect();
  }

  private void OnMapClick (GameObject go)
  {
    APIGame.viewManager.ShowView<AutoChessMapView> ();
  }

  private void OnSetClick (GameObject go)
  {
    APIGame.viewManager.ShowView<CombatSetingView> (GameTypeEnum.GAME_TYPE_AUTO_CHESS);
  }

  /// <summary>
  /// Blocks ready with a toast when the hand is over its limit. Otherwise it sends the hand-off,
  /// first asking for confirmation unless the guide is active or the player switched the warning
  /// off.
  /// </summary>
  private void OnReadyClick (GameObject go)
  {
    if (autoChessStatusVo.handCardsLimit) {
      Toast.Show (APIGame.LOC_TEXT ("AUTOCHESS_42", 1), 2.0f);
      return;
    }

    // Local function holding the hand-off request, so the confirmed dialog and the no-warning path
    // send the same thing. A response that arrives once FIGHTING has begun is ignored. Otherwise
    // it closes combining, redraws rows and the hidden board, and sets HANDOFF.
    void Del () => _viewModel.AutoChessHandsOff (() =>
    {
      if (autoChessGameStatus == AutoChessGameStatus.FIGHTING) {
        return;
      }

      OnGroupCloseClick (null);
      RefreshCompoundInfo ();
      RefreshPlayerInfos ();
      RefreshFormation (true);
      CheckSameHero ();
      ReadyBtnDisable (true);
      autoChessGameStatus = AutoChessGameStatus.HANDOFF;
    });

    if (!AutoChessViewModel.GUIDE_TAG&& GameUtil.IsOpenAutoChessReadyWarning())
    {
      var right = APIGame.LOC_TEXT_N("BUTTON_007");
      var left = APIGame.LOC_TEXT_N("BUTTON_011");
      var title = APIGame.LOC_TEXT("AUTOCHESS_17");
      var content = APIGame.LOC_TEXT("AUTOCHESS_19");
      var tipContent = TipContent.CreateMissoperationTip(title, content, left, right).SetTextStyle(UITextStyleType.COMMON_CAPTION);
      MisoperationSmallWindowView.Show(tipContent, type =>
      { 
        if (type == AlertDialog.OK)
        {
          Del();
        }
      }, toggleData =>
      {
        // The toggle in the warning window turns off future ready warnings.
        GameUtil.OpenAutoChessReadyWarning(false);
      });
    }
    else
    {
      Del();
    }
  }

  /// <summary>
  /// The disabled state swaps the sprite and multiplies the text alpha by 0.4. Enabling divides by
  /// 0.4, so a disable followed by an enable gives back the original alpha.
  /// </summary>
  private void ReadyBtnDisable (bool bDisable)
  {
    if (_readyBtn.interactable == bDisable) return;
    if (bDisable) {
      _readyBtn.interactable = false;
      _readyBtn.GetComponent<Image> ().SetSprite ("auto_phase_01");
      _readyBtnText.color = new Color (_readyBtnText.color.r, _readyBtnText.color.g, _readyBtnText.color.b,
        _readyBtnText.color.a * 0.4f);
    } else {
      _readyBtn.interactable = true;
      _readyBtn.GetComponent<Image> ().SetSprite ("auto_phase_02");
      _readyBtnText.color = new Color (_readyBtnText.color.r, _readyBtnText.color.g, _readyBtnText.color.b,
        _readyBtnText.color.a / 0.4f);
    }
  }

  private void OnHelpClick (GameObject go)
  {
  }

  /// <summary>
  /// Sends the rob request for the chosen card, so a card must be selected first, which the
  /// disabled OK button enforces. On response, every other card hides and the chosen one
  /// straightens and scales to 1 over half a second. It becomes unclickable, the status texts
  /// replace the titles and OK button, and the guide is signalled.
  /// </summary>
  private void OnRaidingOkClick (GameObject go)
  {
    _viewModel.RobCard (_curSelectRaidingCardVo.id, () =>
    {
      _raidingCardItems.ForEach (x =>
      {
        if (x != _curSelectRaidingCardItemObj)
          x.SetActive (false);
      });
      _curSelectRaidingCardItemObj.transform.DORotate(Vector3.zero, .5f);
      _curSelectRaidingCardItemObj.transform.GetChild(0).DOScale(Vector3.one, 0.5f);
      _curSelectRaidingCardItemObj.transform.GetChild (0).gameObject.SetActive (false);
      _curSelectRaidingCardItemObj.transform.GetChild(1).DOScale(Vector3.one, .5f);
      RefreshRaidingCard (_curSelectRaidingCardItemObj, _curSelectRaidingCardVo, true);
      _raidingStatusText.gameObject.SetActive (true);
      _raidingTipText.gameObject.SetActive (true);
      _raidingTitle.gameObject.SetActive (false);
      _raidingTitle1.gameObject.SetActive (false);
      _raidingOkBtn.gameObject.SetActive (false);
      SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "guideSuccessEvent");
    });
  }

  private void InitFormationData ()
  {
    _autoChessFormation.InitFormationData (autoChessStatusVo.battle.siteMapId);
  }

  private void OnTipInfoClick (GameObject go)
  {
    _tipRoot.SetActive (!_tipRoot.activeSelf);
  }

  /// <summary>
  /// Also called with a null object after ready and combine responses. Clearing the selection lets
  /// RefreshGroup hide the panel and release the combine lock.
  /// </summary>
  private void OnGroupCloseClick (GameObject go)
  {
    _selectCards.Clear ();
    RefreshCompoundInfo ();
    RefreshFormation (false, false);
    CheckSameHero ();
  }

  /// <summary>
  /// Finds the clicked row's player among live players by actor id. If that player has no last
  /// formation it shows a toast. Otherwise it opens the tip with the map id and that formation.
  /// </summary>
  private void OnLookLastFormationClick (GameObject go)
  {
    var vo = autoChessStatusVo.battle.players.Find (x =>
      x.actorInfo.id == go.GetComponent<AutoChessPlayerInfoItem> ().battlePlayerVo.actorInfo.id);
    if (vo.lastFormation == null) {
      Toast.Show (APIGame.LOC_TEXT ("AUTOCHESS_20"));
      return;
    }

    var td = new TipsManager.TipsData ();
    td.trigger = go;
    td.data = Tuple.Create (autoChessStatusVo.battle.siteMapId, vo.lastFormation);
    td.direction = TipsDirection.HORIZONTAL;
    APIGame.tipsManager.ShowTips<AutoLastFormationTipsView> (td);
  }

  /// <summary>
  /// Abandon and recall pass the card id to the view model. Their callbacks do nothing here.
  /// </summary>
  private void HandCardAbandon (int _index, BattleCardVO vo)
  {
    _viewModel.AutoChessAbandonCard (vo.id, (disable) => {});
  }

  private void HandCardRecall (int _index, BattleCardVO vo)
  {
    _viewModel.AutoChessRestoreCard (vo.id, (disable) => {});
  }

  /// <summary>
  /// Adds the card once per id. It then recomputes proposals, redraws the board and asks the deck
  /// bar to refresh its proposal markers.
  /// </summary>
  private void CardSelect (int _index, BattleCardVO vo)
  {
    if (!_selectCards.Exists (x => x.id == vo.id))
      _selectCards.Add (vo);
    RefreshCompoundInfo ();
    RefreshFormation (false, false);
    _deckBar.RefreshHandCardsProposalStatus ();
  }

  /// <summary>
  /// Removes every selected entry with that id, then refreshes the same way as CardSelect.
  /// </summary>
  private void CardUnSelect (int _index, BattleCardVO vo)
  {
    _selectCards.RemoveAll (x => x.id == vo.id);
    RefreshCompoundInfo ();
    RefreshFormation (false, false);
    _deckBar.RefreshHandCardsProposalStatus ();
  }

  private void RefreshCompoundInfo ()
  {
    DispostCompoundCard ();
    RefreshGroup ();
  }

  /// <summary>
  /// Every player card whose id is not selected counts as unselected. It computes what the
  /// selection can combine into and stores the result on the player data as card proposals. Does
  /// nothing before _selectCards is set.
  /// </summary>
  private void DispostCompoundCard ()
  {
    if (_selectCards == null) return;
    var unSelectVos =
      _viewModel.autoChessStatusVo.mySelfBattlePlayerVo.allCardVos.FindAll (x =>
        !_selectCards.Exists (y => y.id == x.id));
    if (unSelectVos == null) {
      Log.Debug ("DispostCompoundCard unSelectVos is none !");
      return;
    }

    _combinableInfo = AutoChessViewModel.CalculateCombinableInfo (unSelectVos.ToArray(), _selectCards.ToArray());
    _viewModel.autoChessStatusVo.mySelfBattlePlayerVo.SetCardsProposal (_combinableInfo);
  }

  /// <summary>
  /// An empty selection hides the combine panel, frees the combine lock and moves OPEN_COMBINE_UI
  /// to CLOSE_COMBINE_UI. Otherwise materials are sorted by poke number, one per pooled small card,
  /// and each completed formula gets a big card. Then either the no-formula tip or an image named
  /// by the formula count shows (2 gives auto_group_02), and the status becomes OPEN_COMBINE_UI.
  /// </summary>
  private void RefreshGroup ()
  {
    if (Utils.IsEmpty (_selectCards)) {
      _groupRoot.SetActive (false);
      _combineIng = false;
      if (autoChessGameStatus == AutoChessGameStatus.OPEN_COMBINE_UI) {
        autoChessGameStatus = AutoChessGameStatus.CLOSE_COMBINE_UI;
      }
    } else {
      _groupMaterialsCards.ForEach (x => x.gameObject.SetActive (false));
      _selectCards.Sort ((x, y) => x.pokeNumber.CompareTo (y.pokeNumber));
      for (int i = 0; i < _selectCards.Count; i++) {
        if (_groupMaterialsCards.Count <= i) {
          var groupMaterialsCard = UnityEngine.Object.Instantiate (_groupSmallCardItem,
            _groupSmallCardItem.transform.parent);
          _groupMaterialsCards.Add (groupMaterialsCard.GetComponent<AutoChessCardItem> ()
            .Init (CombinableSelectCancle));
        }

        _groupMaterialsCards[i].Refresh (_selectCards[i]);
      }

      _groupTargetCards.ForEach (x => x.gameObject.SetActive (false));
      for (int i = 0; i < _combinableInfo.completedFormulas.Count; i++) {
        if (_groupTargetCards.Count <= i) {
          var groupTargetCard = UnityEngine.Object.Instantiate (_groupBigCardItem, _groupBigCardItem.transform.parent);
          _groupTargetCards.Add (groupTargetCard.GetComponent<AutoChessCardItem> ()
            .Init (CombinableCallBack));
        }

        _groupTargetCards[i].Refresh (_combinableInfo.completedFormulas[i].mahjongCard,
          _combinableInfo.completedFormulas[i].id);
      }

      if (_combinableInfo.completedFormulas.Count == 0) {
        _groupTip1Text.gameObject.SetActive (true);
        _groupImg.gameObject.SetActive (false);
      } else {
        _groupTip1Text.gameObject.SetActive (false);
        _groupImg.SetSprite ("auto_group_0" + _combinableInfo.completedFormulas.Count);
        _groupImg.gameObject.SetActive (true);
      }

      _groupRoot.SetActive (true);
      if (autoChessGameStatus != AutoChessGameStatus.OPEN_COMBINE_UI) {
        autoChessGameStatus = AutoChessGameStatus.OPEN_COMBINE_UI;
      }
    }
  }

  /// <summary>
  /// Release condition for WaitShowTotalReport: the battle is over and no combat playback or report
  /// is pending.
  /// </summary>
  private bool ShowTotalReport ()
  {
    return autoChessStatusVo.battle.status == BattleStatus.OVER && !_combatFlow;
  }

  /// <summary>
  /// False when the player's hp is 0. Otherwise true only when more than one entry in
  /// battle.players still has hp.
  /// </summary>
  private bool IsSurrender ()
  {
    if (autoChessStatusVo.mySelfBattlePlayerVo.hp == 0) {
      return false;
    }

    var lastHpCount = 0;
    foreach (BattlePlayerVO bpVo in autoChessStatusVo.battle.players) {
      if (bpVo.hp != 0) {
        lastHpCount++;
      }
    }

    return lastHpCount > 1;
  }

  /// <summary>
  /// Release condition for WaitRefresh.
  /// </summary>
  private bool CombatEnd ()
  {
    return !_autoChessFormation.Combating;
  }

  #region 战斗中间区域

  private void InitRoleModelPos ()
  {
  }

  /// <summary>
  /// Skips creating models when the status already carries last combat actions. Otherwise it shows
  /// the model layer, clears old models and places non-forbidden cards on the anchors in order. The
  /// player's side comes from its formation and the opponent's from its rotated last formation,
  /// each side scaled by its own win streak.
  /// </summary>
  private void PreparingCombat ()
  {
    if (autoChessStatusVo.changes != null && autoChessStatusVo.changes.lastCombatActions != null) {
      return;
    }

    _roleModelLayer.SetActive (true);
    ClearRoleModel ();
    var selfFormation = autoChessStatusVo.mySelfBattlePlayerVo.formation;
    if (selfFormation == null) {
      selfFormation = autoChessStatusVo.mySelfBattlePlayerVo.formation;
    }
    myWinningStreakScale = WinningStreakScale(autoChessStatusVo.mySelfBattlePlayerVo.winningStreak);
    var opponentFormation = autoChessStatusVo.mySelfBattlePlayerVo.opponent.rotateLastFormation;
    opponentWinningStreakScale =
      WinningStreakScale(autoChessStatusVo.mySelfBattlePlayerVo.opponent.winningStreak);
    int selfPos = 0;
    int selfIndex = 0;
    for (; selfPos < selfFormation.Count && selfIndex < selfRolePosList.Count; selfPos++) {
      var attackerCard = selfFormation[selfPos];
      if (attackerCard.forbidden)
        continue;

      var roleRoot = selfRolePosList[selfIndex];
      CreateRole (roleRoot, attackerCard, selfIndex, true);
      selfIndex++;
    }

    int enemyPos = 0;
    int enemyIndex = 0;
    for (; enemyPos < opponentFormation.Count && enemyPos < opponentRolePosList.Count; enemyPos++) {
      var attackerCard = opponentFormation[enemyPos];
      if (attackerCard.forbidden)
        continue;
      
      var roleRoot = opponentRolePosList[enemyIndex];
      CreateRole (roleRoot, attackerCard, enemyIndex, false);
      enemyIndex++;
    }
  }

  /// <summary>
  /// Adds 0.1 per win beyond two, capped at 0.8. A streak of 0 or 2 gives 1.0, 5 gives 1.3 and 12
  /// gives 1.8.
  /// </summary>
  float WinningStreakScale(int winningStreak)
  {
    float winningStreakScale = 0f;
    winningStreakScale = (winningStreak - 2) * 0.1f;
    winningStreakScale = winningStreakScale < 0 ? 0 : winningStreakScale > 0.8 ? 0.8f : winningStreakScale;
    return 1f + winningStreakScale;
  }

  /// <summary>
  /// Acts only on a real change. It hides or shows the side panel, deck and top bar, and reparents
  /// the timer. Board x, board scale (0.9 of base in combat) and timer x then tween together over
  /// 0.5 seconds.
  /// </summary>
  private void ChangeCombatViewArea (bool bChange)
  {
    if (_bChanged == bChange) return;
    _bChanged = bChange;
    _rightRootObj.SetActive (!bChange);
    _deckBar.gameObject.SetActive (!bChange);
    _topRootObj.gameObject.SetActive (!bChange);
    var target = !bChange ? _timeOriPos : _timeTargetPos;
    if (bChange) {
      _timeAnimationObj.transform.SetParent (_formationRootObj.transform, false);
    } else {
      _timeAnimationObj.transform.SetParent (_timeAnimationObjParent, false);
    }

    var hexX = !bChange ? _formationPos.x : _moveTargetPos.transform.localPosition.x;
    var changeScale = !bChange ? _baseFormationScale : (_baseFormationScale * 0.9f);
    var sequence = DOTween.Sequence ();
    sequence.Append (
      _formationRootObj.transform.DOLocalMoveX (hexX,
        0.5f, false));
    sequence.Join (_formationPanel.transform.DOScale (changeScale, 0.5f));
    sequence.Join (
      _timeAnimationObj.transform.DOLocalMoveX (target.x, 0.5f, false));
    
  }

  /// <summary>
  /// Takes a RoleBase object from the factory and puts it at the anchor with z of -10 minus twice
  /// the index (index 3 gives -16). Its model scale is multiplied by the resource's factor, the
  /// side's streak scale and 1 + 0.1 × index. The role is registered before CreateRole is called.
  /// The HP bar, facing, cheer animation and layer are set in the callback passed to it.
  /// </summary>
  private void CreateRole (GameObject roleRoot, BattleCardVO attackerCard, int index, bool attacker)
  {
    var resource = attackerCard.mahjongCard.monster.resource;
    var resourceScript = ReflectionHelper.CreateInstance<RoleObject> (resource.script);
    GameObject roleBaseGameObject = gameObjectFactory.GameObjectFactory.Instance.GetGameObject ("RoleBase");
    roleBaseGameObject.transform.SetParent (this.transform);
    var rolePosition = roleRoot.transform.position;
    rolePosition.z = -10 - index * 2;
    roleBaseGameObject.transform.position = rolePosition;
    var roleBase = roleBaseGameObject.GetComponent<RoleBase> ();
    if (roleBase == null)
      roleBase = roleBaseGameObject.AddComponent<RoleBase> ();
    var firstWinScale = !attacker ? opponentWinningStreakScale : myWinningStreakScale;
    var roleIndexScale = 1 + index * 0.1f;
    roleBase.ModelPos.localScale = roleBase.ModelPos.localScale * resourceScript.reScaleNa * firstWinScale * roleIndexScale;
    roleBase.ModelPos.localRotation = Quaternion.identity;
    roleBase.canvas.gameObject.SetActive (false);
    _roleBasesDic.Add (attackerCard.id, roleBase);

    void CallBack ()
    {
      var hpBar = UnityEngine.Object.Instantiate (_roleModelheroHp.gameObject);
      hpBar.SetActive (true);
      hpBar.transform.SetParent (_roleModelLayer.transform);
      hpBar.transform.localScale = Vector3.one;
      var position = roleBase.BottomCenterPoint.position;
      // Converts the model's bottom centre to canvas coordinates so the bar sits 10 units below
      // it.
      var offset = RoleBaseTool.WorldPositionToCanvasPosition (FrontUICamera, FrontUiCanvas.GetComponent<RectTransform>(), position);
      offset.y = offset.y - 10;
      (hpBar.transform as RectTransform).anchoredPosition = offset;
      _hpDic.Add (attackerCard.id, hpBar);
      // Opponent bars use the second blood-bar sprite and the player's bars the first. Opponents
      // face left, the player's roles right.
      hpBar.GetComponent<Slider> ().fillRect.GetComponent<Image>().SetSprite (!attacker ? "battle_bloodbar_2" : "battle_bloodbar_1");
      
      roleBase.roleDirection = !attacker ? RoleDirection.ROLE_DIRECTION_LEFT : RoleDirection.ROLE_DIRECTION_RIGHT;
      roleBase.PlayAnimationByName (Constant.ROLE_ANIMATION_CHEER);
      TransfromUtils.SetTransforLayer (roleBaseGameObject, "FontUI", true);
    }

    Log.Debug ("===============Add RoleModel", attackerCard.prototypeId, attackerCard.mahjongCard.monster.resource);
    roleBase.CreateRole (attackerCard.mahjongCard.monster.resource, CallBack);
  }

  /// <summary>
  /// Destroys every role model and HP bar and empties both dictionaries, so the next layout can add
  /// the same card ids again.
  /// </summary>
  public void ClearRoleModel ()
  {
    Log.Debug ("++++++++++++++++++ClearRoleModel");
    if (_roleBasesDic != null && _roleBasesDic.Count != 0) {
      foreach (var kpv in _roleBasesDic) {
        UnityEngine.Object.Destroy (kpv.Value.gameObject);
      }
      _roleBasesDic.Clear ();
    }

    if (_hpDic != null && _hpDic.Count != 0) {
      foreach (var hpGo in _hpDic) {
        UnityEngine.Object.Destroy (hpGo.Value.gameObject);
      }
      _hpDic.Clear ();
    }
  }

  private Coroutine autoChessCombatCoroutine;

  /// <summary>
  /// Plays the death animation once per model when hp reaches 0, guarded by isDiePlay. It also sets
  /// the HP bar to the reported hp and maxHp. Ids without a model or bar are ignored.
  /// </summary>
  private void CombatRoleStatusChange (int _index, CombatAutoChessRoleStatusVO statusVO)
  {
    if (_roleBasesDic.ContainsKey (statusVO.id)) {
      if (statusVO.hp == 0 && !_roleBasesDic[statusVO.id].isDiePlay) {
        _roleBasesDic[statusVO.id].isDiePlay = true;
        _roleBasesDic[statusVO.id].PlayAnimationByName (Constant.ROLE_ANIMATION_DIE);
      }
    }

    if (_hpDic.ContainsKey (statusVO.id)) {
      var slider = _hpDic[statusVO.id].GetComponent<Slider> ();
      if (slider != null) {
        slider.maxValue = statusVO.maxHp;
        slider.value = statusVO.hp;
      }
    }
  }

  /// <summary>
  /// Stops the combat coroutine if it is still waiting, then hides the model layer and destroys the
  /// models.
  /// </summary>
  private void AutoChessCombatEnd (int _index)
  {
    if (autoChessCombatCoroutine != null) {
      StopCoroutine (autoChessCombatCoroutine);
      autoChessCombatCoroutine = null;
    }

    _roleModelLayer.SetActive (false);
    ClearRoleModel ();
  }

  #endregion

  /// <summary>
  /// Tells listeners the card's combine selection was cancelled, then removes it just as a deck-bar
  /// unselect would.
  /// </summary>
  private void CombinableSelectCancle (BattleCardVO vo)
  {
    SuperFunction.Instance.DispatchEvent (APIGame.Instance ().gameObject, COMBINE_CARD_ITEM_CANCEL, vo);
    CardUnSelect (-1, vo);
  }

  /// <summary>
  /// Sends one combine request with the formula id and all selected card ids. Further clicks are
  /// ignored until the lock is released when the selection empties. On response the panel closes,
  /// COMBINEEND is announced and the guide is signalled after 0.3 seconds.
  /// </summary>
  private void CombinableCallBack (int id)
  {
    if (_combineIng) return;
    _combineIng = true;
    CombineCard card = new CombineCard ();
    card.actorId = GameData.actorId.ToString ();
    card.formulaId = id;
    card.materialIds = new List<int> ();
    _selectCards.ForEach (x => card.materialIds.Add (x.id));
    _viewModel.AutoChessCombineCard (card, (disable) =>
    {
      OnGroupCloseClick (null);
      autoChessGameStatus = AutoChessGameStatus.COMBINEEND;
      Utils.SetTimeout (() =>
      {
        SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "guideSuccessEvent");
      }, 0.3f);
    });
  }

  /// <summary>
  /// Looks up a board slot by coordinates through the formation component.
  /// </summary>
  public GameObject FindSlot (int x, int y)
  {
    return _autoChessFormation.FindSlot (x, y);
  }

  /// <summary>
  /// Pausing does nothing. On resume it calls ContinueAutoChess with false.
  /// </summary>
  private void OnApplicationPause (bool pauseStatus)
  {
    if (pauseStatus) {
      return;
    }

    _viewModel.ContinueAutoChess (false);
  }

  public override void OnBackKeyHandler ()
  {
  }

  /// <summary>
  /// Pressing F1 drains the action queue and calls SendCheckAutoChess.
  /// </summary>
  private void Update ()
  {
    if (Input.GetKeyDown (KeyCode.F1)) {
      QueueAction.Instance.CleanOrNext (true);
      _viewModel.SendCheckAutoChess ();
    }
  }
}
