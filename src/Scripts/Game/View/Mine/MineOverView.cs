/*
 * Shows one of three panels in a single small dialog, chosen by the type of the data it was given:
 * a welcome panel for a string, a chest award panel for an ActorSegPvpDashboard, and a combat
 * report panel for a Result<ActorSegPvpFigntResultVO>. RefreshData caches the dashboard, its chest
 * and the fight result in fields. OnEnter then calls UpdateView, which switches panels and fills
 * them from those fields. The award wording is picked from the dashboard's exit group code. The
 * dialog closes only through its own button and chest handlers, which also hand control back to
 * the shared mine arena view model.
 */
using UnityEngine;
using UnityEngine.UI;
public class MineOverView : SmallDialog
{
    public const string UI_RES_NAME = "MineArenaSmallPanel";
    MineArenaViewModel _viewModel;
    private GameObject _welcome;
    private UIComponents _welcomeUiComponents;
    private UIButton _welcomeOkButton;
    private UIText _welcomeText;
    private UIText _welcomeKuangshanText;
    private UIText _welcomeDescription;
    private UIText _welcomeOkText;

    private GameObject _award;
    private UIComponents _awardUiComponents;
    private UIText _smallText;
    private UIText _bigText;
    private UIText _complateText;
    private UIText _caijishuoming;
    private UIText _kuangNum;
    private UIText _chestRatiryText;
    private UIText _bottemText;
    private UIText _levelupSmallText;
    private UIText _levelupBigText;
    private UIText _keepLevelReason;
    private Image _kuangImage;
    private Image _chestRarityImage;
    private GameObject _caijiInfoObj;
    private GameObject _levelUpObj;
    private Image _resultState;
    private Image _chestBg;

    private ActorChest _actorChest;
    
    private ActorSegPvpDashboard _dashboard;
    private GameObject _cameraItem;
    private ChestAnimation _chapterChest;
    private GameObject _report;
    private UIComponents _reportUiComponents;
    private UIButton reportOkButton;
    private UIText _reportcomplate;
    private UIText _reportText;
    private UIText _reportCaiji;
    private UIText _reportKuangNum;
    private UIText _goldNum;
    private UIText _reportOk;
    private Image _reportKuangImage;
    private Image _reportGoldImage;


    /// <summary>
    /// Set by RefreshData when the data is a fight result and read by UpdateCombatReport; a later
    /// dashboard refresh leaves it in place.
    /// </summary>
    Result<ActorSegPvpFigntResultVO> combatResult;

    /// <summary>
    /// Values of actorState.exitGroupCode that UpdateResult switches on: codes 0 to 3 keep the
    /// level and show the collection info, while 4 and 5 show the level change block.
    /// </summary>
    public const int EXIT_GROUP_KEEPLEVEL_AS_BOTTOMLIMIT = 1;
    public const int EXIT_GROUP_KEEPLEVEL_AS_TOPLIMIT = 2;
    public const int EXIT_GROUP_KEEPLEVEL_AS_ACTORLEVEL_LESS = 3;
    public const int EXIT_GROUP_KEEPLEVEL_AS_TIMEOUT = 0;
    public const int EXIT_GROUP_LEVELUP = 4;
    public const int EXIT_GROUP_LEVELDOWN = 5;

    /// <summary>
    /// base.Init runs first because InitComponent reads uiComponents, and the fixed texts are set
    /// only after InitComponent has resolved the UIText fields they go into.
    /// </summary>
    public override void Init()
    {
        base.Init();
        InitComponent();
        _viewModel = APIGame.viewModelManager.mineArenaViewModel;
        _bottemText.text = APIGame.LOC_TEXT("MINE_ARENA_019");
        _welcomeOkText.text = APIGame.LOC_TEXT("BUTTON_011");
        _reportOk.text = APIGame.LOC_TEXT("BUTTON_011");
    }

    /// <summary>
    /// Binds every widget by its index in the prefab's UIComponents lists, so reordering those
    /// lists in the prefab rebinds these fields; the root objs list is read at indices 0, 1, 2 and
    /// 4 only.
    /// </summary>
    void InitComponent()
    {
        _welcome = uiComponents.objs[0];
        _welcomeUiComponents = _welcome.GetComponent<UIComponents>();
        _welcomeOkButton = _welcomeUiComponents.buttons[0] as UIButton;
        _welcomeText = _welcomeUiComponents.texts[0] as UIText;
        _welcomeKuangshanText = _welcomeUiComponents.texts[1] as UIText;
        _welcomeDescription = _welcomeUiComponents.texts[2] as UIText;
        _welcomeOkText = _welcomeUiComponents.texts[3] as UIText;

        _award = uiComponents.objs[1];
        _awardUiComponents = _award.GetComponent<UIComponents>();
        _smallText = _awardUiComponents.texts[0] as UIText;
        _bigText = _awardUiComponents.texts[1] as UIText;
        _complateText = _awardUiComponents.texts[2] as UIText;
        _caijishuoming = _awardUiComponents.texts[3] as UIText;
        _kuangNum = _awardUiComponents.texts[4] as UIText;
        _chestRatiryText = _awardUiComponents.texts[5] as UIText;
        _bottemText = _awardUiComponents.texts[6] as UIText;
        _levelupSmallText = _awardUiComponents.texts[7] as UIText;
        _levelupBigText = _awardUiComponents.texts[8] as UIText;
        _keepLevelReason = _awardUiComponents.texts[9] as UIText;
        _kuangImage = _awardUiComponents.images[0];
        _chestRarityImage = _awardUiComponents.images[1];
        _resultState = _awardUiComponents.images[2];
        _chestBg = _awardUiComponents.images[3];
        _caijiInfoObj = _awardUiComponents.objs[0];
        _levelUpObj = _awardUiComponents.objs[1];
        _cameraItem = uiComponents.objs[2];
        // A new ChestAnimation component is added to the camera item each time this runs;
        // UpdateAward drives this one.
        _chapterChest = _cameraItem.AddComponent<ChestAnimation>();
        _chapterChest.Initialize();
        
        _report = uiComponents.objs[4];
        _reportUiComponents = _report.GetComponent<UIComponents>();
        reportOkButton = _reportUiComponents.buttons[0] as UIButton;
   
        _reportcomplate = _reportUiComponents.texts[0] as UIText;
        _reportText = _reportUiComponents.texts[1] as UIText;
        _reportCaiji = _reportUiComponents.texts[2] as UIText;
        _reportKuangNum = _reportUiComponents.texts[3] as UIText;
        _goldNum = _reportUiComponents.texts[4] as UIText;
        _reportOk = _reportUiComponents.texts[5] as UIText;
        _reportKuangImage = _reportUiComponents.images[0];
        _reportGoldImage = _reportUiComponents.images[1];

    }

	/// <summary>
	/// Caches by runtime type: a dashboard replaces _dashboard and _actorChest, a fight result
	/// replaces combatResult, and anything else, such as a welcome string, changes neither cache;
	/// UpdateView branches on the inherited data field, not on these caches.
	/// </summary>
	public override void RefreshData(object data)
	{
		base.RefreshData(data);
        if(data is ActorSegPvpDashboard)
        {
            _dashboard = data as ActorSegPvpDashboard;
            _actorChest = _dashboard.chest;
        }
        if(data is Result<ActorSegPvpFigntResultVO>)
        {
            combatResult = data as Result<ActorSegPvpFigntResultVO>;
        }


	}

	public override void OnEnter()
	{
		base.OnEnter();
        UpdateView();
	}

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_chestBg).onClick = OnChestClick;
        UIEventTrigger.Get(_welcomeOkButton).onClick = OnOkButtonClick;
        UIEventTrigger.Get(reportOkButton).onClick = OnReportOkButtonClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_chestBg).onClick = null;
        UIEventTrigger.Get(_welcomeOkButton).onClick = null;
        UIEventTrigger.Get(reportOkButton).onClick = null;
    }

    /// <summary>
    /// Left empty, so the inherited close path does nothing here; the dialog closes only from the
    /// welcome OK, report OK and chest handlers, which call base.Close directly.
    /// </summary>
    public override void Close(GameObject closeBtnGo = null)
    {
    }

    void OnOkButtonClick(GameObject closeBtnGo)
    {
        base.Close();
    }

    void OnReportOkButtonClick(GameObject closeBtnGo)
    {
        base.Close();
        _viewModel.RefreshDashBoard();
    }

    /// <summary>
    /// Tapping the chest background closes this dialog and hands opening the chest to the view
    /// model.
    /// </summary>
    void OnChestClick(GameObject obj)
    {
        base.Close();
        _viewModel.OpenMineChest();
    }

    /// <summary>
    /// Shows the welcome panel at most once per actor per mine level, reading _viewModel.dashboard
    /// rather than the cached _dashboard; the PlayerPrefs key, suffixed with the actor id, holds
    /// the level last greeted. For example, with "3" stored, level 4 and no chest, it writes "4",
    /// saves, and fills the welcome with the remaining time and the downgrade and upgrade limits; a
    /// second call at level 4 does nothing. With a chest present nothing is written, so the check
    /// repeats next time.
    /// </summary>
    void OnMineChestReceive()
    {
        var isJTRFPlayer = PlayerPrefs.GetString("prefs_key_first_join_in_mine" + GameData.actor.id);
        if (string.IsNullOrEmpty(isJTRFPlayer) || Utils.CheckInt(isJTRFPlayer) != _viewModel.dashboard.actorState.level)
        {
            if (_viewModel.dashboard.chest == null)
            {
                PlayerPrefs.SetString("prefs_key_first_join_in_mine" + GameData.actor.id, _viewModel.dashboard.actorState.level.ToString());
                PlayerPrefs.Save();
                string remainTime = TimeUtil.FormatCountdown(_viewModel.dashboard.actorState.expireLeftTime);
                _welcome.SetActive(true);
                _award.SetActive(false);
                _report.SetActive(false);
                _welcomeText.text = APIGame.LOC_TEXT("MINE_ARENA_033");
                _welcomeKuangshanText.text = APIGame.LOC_TEXT("MINE_ARENA_034");
                _welcomeDescription.text = APIGame.LOC_TEXT("MINE_ARENA_035", remainTime, _viewModel.dashboard.downgradeLimit, _viewModel.dashboard.upgradeLimit);
            }
        }
    }

    /// <summary>
    /// The string case uses the string itself as the welcome description. For data of any other
    /// type, no branch runs and the panels keep their earlier visibility. Every branch hides the
    /// keep-level reason, which UpdateResult may show again.
    /// </summary>
    void UpdateView()
    {
        if(data is string)
        {
            _welcome.SetActive(true);
            _award.SetActive(false);
            _report.SetActive(false);
            _keepLevelReason.gameObject.SetActive(false);
            _welcomeText.text = APIGame.LOC_TEXT("MINE_ARENA_033");
            _welcomeKuangshanText.text = APIGame.LOC_TEXT("MINE_ARENA_034");
            _welcomeDescription.text = (string)data;
        }
        else if (data is ActorSegPvpDashboard)
        {
            _welcome.SetActive(false);
            _report.SetActive(false);
            _award.SetActive(true);
            _keepLevelReason.gameObject.SetActive(false);
            
            UpdateAward();
        }
        else if(data is Result<ActorSegPvpFigntResultVO>)
        {
            _welcome.SetActive(false);
            _report.SetActive(true);
            _award.SetActive(false);
            _keepLevelReason.gameObject.SetActive(false);
            UpdateCombatReport();

        }
    }

    /// <summary>
    /// Expects the dashboard passed to RefreshData to carry a chest, since _actorChest.chest is
    /// read without a null check. The animation is loaded from the chest's resource and plays the
    /// unlocked state in its completion callback, while the result texts are filled at once.
    /// </summary>
    void UpdateAward()
    {
        Chest chest = _actorChest.chest;
        _chapterChest.UpdateAnimation(chest.resource.animation, () =>
        {
            _chapterChest.PlayAnimation(ChestState.unlocked);
        });
        UpdateResult(_dashboard.actorState.exitGroupCode);

    }

    /// <summary>
    /// Codes outside 0 to 5 match no case, so after hiding the reason, the award panel keeps the
    /// texts it showed before.
    /// </summary>
    void UpdateResult(int status)
    {
        _keepLevelReason.gameObject.SetActive(false);

        switch (status)
        {
            case EXIT_GROUP_KEEPLEVEL_AS_BOTTOMLIMIT:
                LevelEquals();
                break;
            case EXIT_GROUP_KEEPLEVEL_AS_TOPLIMIT:
                _keepLevelReason.gameObject.SetActive(true);
                _keepLevelReason.text = APIGame.LOC_TEXT("MINE_ARENA_046");
                LevelEquals();
                break;
            case EXIT_GROUP_KEEPLEVEL_AS_ACTORLEVEL_LESS:
                _keepLevelReason.gameObject.SetActive(true);
                // The reason names the mine one level above preLevel and its actor level
                // requirement, e.g. preLevel 2 looks up mine 3.
                Mine mine = DataHelper.GetMine(_dashboard.actorState.preLevel + 1);
                _keepLevelReason.text = APIGame.LOC_TEXT("MINE_ARENA_045", mine.actorLevelRequirement, mine.name);
                LevelEquals();
                break;
            case EXIT_GROUP_KEEPLEVEL_AS_TIMEOUT:
                LevelEquals();
                break;
            case EXIT_GROUP_LEVELUP:
                LevelUpMine();
                break;
            case EXIT_GROUP_LEVELDOWN:
                LevelDownMine();
                break;
        }
    }

    /// <summary>
    /// When actorState.level has reached the level of DataHelper.MaxMine, the big text uses the
    /// same key as the code 2 reason; otherwise it names NextMine.
    /// </summary>
    void LevelUpMine()
    {
        _caijiInfoObj.SetActive(false);
        _levelUpObj.SetActive(true);
        _complateText.text = APIGame.LOC_TEXT("MINE_ARENA_020");
        _levelupSmallText.text = APIGame.LOC_TEXT("MINE_ARENA_021");
       
        if (_dashboard.actorState.level >= DataHelper.MaxMine().level)
        {
            _levelupBigText.text = APIGame.LOC_TEXT("MINE_ARENA_046");
        }
        else
        {
            _levelupBigText.text = APIGame.LOC_TEXT("MINE_ARENA_022", _dashboard.actorState.NextMine.name);
        }
        _chestRatiryText.text = _actorChest.chest.name;
        UIUtils.SetSprite(_chestRarityImage, "mine_chest_namebg_p");
        UIUtils.SetSprite(_resultState, "icon_selected_2");
    }

    /// <summary>
    /// Mirrors LevelUpMine: a level equal to DataHelper.MinMine's level picks a fixed text,
    /// otherwise the big text names downMine, and the sprites switch to the down variants.
    /// </summary>
    void LevelDownMine()
    {
        _caijiInfoObj.SetActive(false);
        _levelUpObj.SetActive(true);
        _complateText.text = APIGame.LOC_TEXT("MINE_ARENA_024");
        _levelupSmallText.text = APIGame.LOC_TEXT("MINE_ARENA_025");
       
        if (_dashboard.actorState.level == DataHelper.MinMine().level)
        {
            _levelupBigText.text = APIGame.LOC_TEXT("MINE_ARENA_054");
        }
        else
        {
            _levelupBigText.text = APIGame.LOC_TEXT("MINE_ARENA_026", _dashboard.actorState.downMine.name);
        }
        _chestRatiryText.text = _actorChest.chest.name;
        UIUtils.SetSprite(_chestRarityImage, "mine_chest_namebg_down");
        UIUtils.SetSprite(_resultState, "icon_disabled");
    }

    /// <summary>
    /// Shows the collection block in place of the level change block, with the amount from
    /// actorState.resource and the icon of the current mine's resource.
    /// </summary>
    void LevelEquals()
    {
        _caijiInfoObj.SetActive(true);
        _levelUpObj.SetActive(false);
        _complateText.text = APIGame.LOC_TEXT("MINE_ARENA_028");
        _caijishuoming.text = APIGame.LOC_TEXT("MINE_ARENA_027");
        _kuangNum.text = _dashboard.actorState.resource.ToString();
        UIUtils.SetSprite(_kuangImage, _dashboard.actorState.mine.resource.icon);
        _chestRatiryText.text = _actorChest.chest.name;
        UIUtils.SetSprite(_chestRarityImage, "mine_chest_namebg_keep");
    }

    /// <summary>
    /// Only a result code of 1 fills the report; any other code leaves the report texts as they
    /// were from an earlier showing.
    /// </summary>
    void UpdateCombatReport()
    {

        ActorSegPvpFigntResultVO vO = combatResult.result;
        if (vO.code == 1)
        {
            _reportcomplate.text = APIGame.LOC_TEXT("MINE_ARENA_029");
            _reportText.text = APIGame.LOC_TEXT("MINE_ARENA_030", vO.game.postFloor);
            _reportCaiji.text = APIGame.LOC_TEXT("MINE_ARENA_031");
            _reportKuangNum.text = vO.game.robResource.ToString();
 
			// Only the first acquisition with a positive amount is shown; e.g. amounts 0 then 50
			// show 50 with that reward's icon. With none, _goldNum and its image keep their
			// earlier values.
			if(combatResult.changes.acquisitions != null && combatResult.changes.acquisitions.Count > 0)
			{

				foreach(var reward in combatResult.changes.acquisitions)
				{
					if(reward.amount > 0)
					{
				        _goldNum.text = reward.amount.ToString();
                        UIUtils.SetSprite(_reportGoldImage, reward.resource.icon);
						break;
					}
				}
			}
            UIUtils.SetSprite(_reportKuangImage, vO.game.mine.resource.icon);

        }
    }

}
