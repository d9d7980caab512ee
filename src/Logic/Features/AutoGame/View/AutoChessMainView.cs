
/// <summary>
/// The full-screen lobby window for auto chess. It binds its buttons and texts by index, writes
/// fixed localized labels and the player's score, and routes buttons to a robot match, a real match
/// or the map view. Init registers a stack-change listener that sets the header text whenever this
/// window is on top, and it caches the view model and status vo. Init also hooks a guide event that
/// flashes the info button effect. OnEnter and OnExit hide and restore the header's shop button,
/// and OnEnter refreshes the score. AddListener and RemoveListener install and clear the click
/// handlers as a pair.
/// </summary>
public class AutoChessMainView : FullScreenWindowView, ITableViewDataSource
{
    public const string UI_RES_NAME = "AutoGameMainPanel";
	

    private UIButton _shopBtn;
    private UIButton _trainingBtn;
    private UIButton _matchBtn;
    private UIButton _infoBtn;

    private UIText _shopBtnText;
    private UIText _levelText;
    private UIText _levelScoreText;
    private UIText _trainingBtnText;
    private UIText _matchBtnText;
    private UIText _rankingText;

    private UnityEngine.UI.ScrollRect _scrollRect;
    private UnityEngine.GameObject _playRankItem;
    private UnityEngine.GameObject _infoEffect;

    private AutoChessViewModel _viewModel;
    private AutoChessStatusVO _autoChessStatusVo;

    public override void Init()
    {
        base.Init();
		viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
		APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, delegate(object stackTopView)
        {
            if (stackTopView as BaseView == this)
            {
                APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("AUTOCHESS_36"));
            }
        });
        // InitComments must run before InitFixactionUI, which writes into the texts it binds, and
        // before the guide callback touches _infoEffect.
        InitComments();
        InitFixactionUI();
        _viewModel = APIGame.viewModelManager.autoChessViewModel;
        // Refresh reads this reference cached at Init rather than fetching it from the view model
        // again.
        _autoChessStatusVo = _viewModel.autoChessStatusVo;
        //引导事件
        superFunction.SuperFunction.Instance.AddEventListener(GuideManager.eventGo, "autochess_handbook_1", delegate
        {
            //按钮特效
            _infoEffect.SetActive(false);
            // Turning the effect off before turning it on restarts it even if an earlier flash is
            // still active. The timeout hides it again after 0.3 seconds.
            _infoEffect.SetActive(true);
            Utils.SetTimeout(() =>
            {
                _infoEffect.SetActive(false);
            }, 0.3f);
            
        });
    }

    /// <summary>
    /// The buttons are shop, training, match and info in index order. The texts are shop label,
    /// level, score, training label, match label and ranking label. Object 0 is the rank item and
    /// object 1 is the info effect.
    /// </summary>
    void InitComments()
    {
        _shopBtn = uiComponents.buttons[0] as UIButton;
        _trainingBtn = uiComponents.buttons[1] as UIButton;
        _matchBtn = uiComponents.buttons[2] as UIButton;
        _infoBtn = uiComponents.buttons[3] as UIButton;
        _shopBtnText = uiComponents.texts[0] as UIText;
        _levelText = uiComponents.texts[1] as UIText;
        _levelScoreText = uiComponents.texts[2] as UIText;
        _trainingBtnText = uiComponents.texts[3] as UIText;
        _matchBtnText = uiComponents.texts[4] as UIText;
        _rankingText = uiComponents.texts[5] as UIText;
        _scrollRect = uiComponents.scrollRects[0];
        _playRankItem = uiComponents.objs[0];
        _infoEffect = uiComponents.objs[1];
    }

    public override void OnEnter()
    {
        // Refreshing on every entry keeps the score current each time the window is shown. The
        // guide success event is dispatched afterward.
        base.OnEnter();
		APIGame.viewManager.GetView<HeaderView>().ChangeTopBtnFromShop(false);
		Refresh();
        superFunction.SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "guideSuccessEvent");
    }

    public override void OnExit()
    {
        // Restores the header shop button that OnEnter hid.
        base.OnExit();
		APIGame.viewManager.GetView<HeaderView>().ChangeTopBtnFromShop(true);
    }

    void InitFixactionUI()
    {
        _trainingBtnText.text = APIGame.LOC_TEXT("AUTOCHESS_01");
        _matchBtnText.text = APIGame.LOC_TEXT("AUTOCHESS_02");
        _shopBtnText.text = APIGame.LOC_TEXT("AUTOCHESS_03");
        _rankingText.text = APIGame.LOC_TEXT("MAIN_CITY_010");
    }

    void Refresh()
    {
        _levelText.text = "大师一段";
        // The score is placed into the GUILD_EXPEDITION_006 localized format.
        _levelScoreText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_006", _autoChessStatusVo.score);

        RefreshRanks();
    }

    void RefreshRanks()
    {
        
    }

    void OnTrainintClick(UnityEngine.GameObject go)
    {
        // The training button starts a match against robots, and the match button starts a normal
        // match.
        _viewModel.StartAutoChessRobotMatch();
    }

    void OnMatchClick(UnityEngine.GameObject go)
    {
        _viewModel.StartAutoChessMatch();
    }

    void OnShopClick(UnityEngine.GameObject go)
    {
    }


    void OnInfoClick(UnityEngine.GameObject go)
    {
        APIGame.viewManager.ShowView<AutoChessMapView>(null);
    }

    public override void AddListener()
    {
        base.AddListener();
        // Handlers are assigned rather than added, so setting them to null in RemoveListener fully
        // detaches them.
        UIEventTrigger.Get(_shopBtn).onClick = OnShopClick;
        UIEventTrigger.Get(_trainingBtn).onClick = OnTrainintClick;
        UIEventTrigger.Get(_matchBtn).onClick = OnMatchClick;
        UIEventTrigger.Get(_infoBtn).onClick = OnInfoClick;
    }


    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_shopBtn).onClick = null;
        UIEventTrigger.Get(_trainingBtn).onClick = null;
        UIEventTrigger.Get(_matchBtn).onClick = null;
        UIEventTrigger.Get(_infoBtn).onClick = null;
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return 0;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return 0f;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        return null;
    }
}
