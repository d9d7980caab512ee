/*
 * Shows a replay wall: a tabbed, grade-filtered, scrollable list of ladder combat replays that the
 * player can watch or like. Tab clicks, the grade dropdown and the refresh button set the category
 * or grade on the shared view model and call GetReplayList. In the fetch callback the view pulls
 * the prepared list into _disposeReplayListVo and resets the table's data source, so the table
 * calls back the three ITableViewDataSource methods. Init has to run before AddListener, because
 * the listeners use the buttons and the view model that Init looks up. Watching a replay starts a
 * replay combat, and when that combat ends the first viewing is reported back to the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class TvideoWallView : BigDialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "TvideoWallPanel";

    #region Ui
    private UIButton _hottestBtn;
    private UIButton _newestBtn;
    private UIButton _getNewBtn;
    private UIButton _closeBtn;
    private UIButton _topBtn;
    private UIButton _infoBtn;
    private UIButton _currentSelectBtn;

    private UIText _hottestBtnText;
    private UIText _newestBtnText;
    private UIText _getNewBtnText;
    private UIText _nullText;

    private ScrollRect _scrollRect;
    private GameObject _dropDownObj;
    private GameObject _itemObj;
    #endregion

    #region Private Field
    private TvideoWallViewModel _viewModel;
    private DropDownView _dropDownView;
    private TableView _tableView;
    private TvideoItem _tvideoItem;

    /// <summary>
    /// The list the table reads from. It is replaced whole on every refresh and patched in place
    /// when a like changes one entry.
    /// </summary>
    private ReplayListVO _disposeReplayListVo;
    private PvpLadderCombat _historyVo;
    #endregion
    /// <summary>
    /// Builds 12 grade labels, for grades 4 through 15, and binds them to the dropdown. Option
    /// index i stands for grade i + 4, so filtrateType is the zero-based index to preselect and
    /// callback receives the chosen index.
    /// </summary>
    public void InitFiltrate(int filtrateType, Action<int> callback)
    {
        List<string> texts = new List<string>();

        for (int index = 4; index <= 15; index++)
        {
            texts.Add(APIGame.LOC_TEXT("LADDER_TEXT_39", index));
        }
        // Reuses a DropDownView already on the object, so repeated calls don't stack components.
        _dropDownView = _dropDownObj.GetComponent<DropDownView>() != null ? _dropDownObj.GetComponent<DropDownView>() : _dropDownObj.AddComponent<DropDownView>();
        _dropDownView.Init(texts.ToArray(), filtrateType, callback, EventNotifyType.TVIDEOWALL_VIEW_FILTER_SORT_CHANGE, false);
    }

    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.tvideoWallViewModel;
        InitComments();
    }

    private void InitComments()
    {
        // Component slots are matched by index to the panel's serialized lists, so reordering the
        // prefab's buttons or texts changes which field gets which control.
        _hottestBtn = uiComponents.buttons[0] as UIButton;
        _newestBtn = uiComponents.buttons[1] as UIButton;
        _getNewBtn = uiComponents.buttons[2] as UIButton;
        _closeBtn = uiComponents.buttons[3] as UIButton;
        _topBtn = uiComponents.buttons[4] as UIButton;
        _infoBtn = uiComponents.buttons[5] as UIButton;
        _hottestBtnText = uiComponents.texts[0] as UIText;
        _newestBtnText = uiComponents.texts[1] as UIText;
        _getNewBtnText = uiComponents.texts[2] as UIText;
        _nullText = uiComponents.texts[3] as UIText;
        _scrollRect = uiComponents.scrollRects[0];
        _tableView = _scrollRect.GetComponent<TableView>() != null ? _scrollRect.GetComponent<TableView>() : _scrollRect.gameObject.AddComponent<TableView>();
        _dropDownObj = uiComponents.objs[0];
        _itemObj = uiComponents.objs[1];
        // _tvideoItem is a template; table rows are cloned from it in GetCellForRowInTableView.
        _tvideoItem = _itemObj.AddComponent<TvideoItem>();
        _hottestBtnText.text = APIGame.LOC_TEXT("TVWALL_03");
        _newestBtnText.text = APIGame.LOC_TEXT("TVWALL_04");
        _getNewBtnText.text = APIGame.LOC_TEXT("TVWALL_02");
        _nullText.text = APIGame.LOC_TEXT("TVWALL_05");
        // Converts between grade and dropdown index: with grade 7 option 3 is preselected, and
        // picking option 5 sets grade 9, refetches the list and scrolls back to the top.
        InitFiltrate(_viewModel.grade - 4, (filtrateType) =>
        {
            _viewModel.grade = filtrateType + 4;
            _viewModel.GetReplayList(() =>
            {
                RefreshItemAndScrollY();
            });
        });
    }

    /// <summary>
    /// Pulls the view model's current list and resets the data source so the table reloads, then
    /// scrolls to the top. RefreshItem does the same without moving the scroll position.
    /// </summary>
    public void RefreshItemAndScrollY()
    {
        _disposeReplayListVo = _viewModel.GetReplayListVo(true);
        _tableView.dataSource = this;
        _scrollRect.verticalNormalizedPosition = 1f;
        UIUtils.SetTabelViewScrollY(_tableView);
    }

    public void RefreshItem()
    {
        _disposeReplayListVo = _viewModel.GetReplayListVo(true);
        _tableView.dataSource = this;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // data is expected to be a ReplayListVO; any other type yields null, which the row count
        // turns into an empty list.
        _disposeReplayListVo = data as ReplayListVO;
        _tableView.dataSource = this;
        _scrollRect.verticalNormalizedPosition = 1f;
        UIUtils.SetTabelViewScrollY(_tableView);
        // The highlighted tab follows the view model's category; a category other than hot or new
        // leaves the tabs as they were.
        if (_viewModel.category == "hot")
        {
            SetTopBtnStatus(_hottestBtn, _hottestBtnText);
        }
        else if (_viewModel.category == "new")
        {
            SetTopBtnStatus(_newestBtn, _newestBtnText);
        }
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_hottestBtn).onClick = OnHottestClick;
        UIEventTrigger.Get(_newestBtn).onClick = OnNewestClick;
        UIEventTrigger.Get(_getNewBtn).onClick = OnGetNewClick;
        UIEventTrigger.Get(_closeBtn).onClick = Close;
        UIEventTrigger.Get(_topBtn).onClick = OnTopClick;
        UIEventTrigger.Get(_infoBtn).onClick = OnInfoClick;
        // Subscribed here and removed in RemoveListener, so a closed view stops receiving list
        // changes.
        _viewModel.ReplaylistVoChanged += RefreshItem;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_hottestBtn).onClick = null;
        UIEventTrigger.Get(_newestBtn).onClick = null;
        UIEventTrigger.Get(_getNewBtn).onClick = null;
        UIEventTrigger.Get(_closeBtn).onClick = null;
        UIEventTrigger.Get(_topBtn).onClick = null;
        UIEventTrigger.Get(_infoBtn).onClick = null;
        _viewModel.ReplaylistVoChanged -= RefreshItem;
    }

    /// <summary>
    /// Puts both tabs in the unselected look (paging_1 sprite, gray text capped at size 23), then
    /// gives only the chosen one the selected look (paging_2, white, size 28). Passing nulls leaves
    /// both unselected. The chosen button is remembered so a second click on it is ignored.
    /// </summary>
    private void SetTopBtnStatus(UIButton selectBtn, UIText selectBtnText)
    {
        _currentSelectBtn = selectBtn;
        UIUtils.SetSprite(_hottestBtn.GetComponent<Image>(), "button_paging_1");
        UIUtils.SetSprite(_newestBtn.GetComponent<Image>(), "button_paging_1");
        if (selectBtn != null)
        {
            UIUtils.SetSprite(selectBtn.GetComponent<Image>(), "button_paging_2");
        }
        _hottestBtnText.StyleType = UITextStyleType.GRAY_TEXT_COLOR_3;
        _hottestBtnText.resizeTextMaxSize = 23;
        _newestBtnText.StyleType = UITextStyleType.GRAY_TEXT_COLOR_3;
        _newestBtnText.resizeTextMaxSize = 23;
        if (selectBtnText != null)
        {
            selectBtnText.StyleType = UITextStyleType.WHITE_TEXT_COLOR_3;
            selectBtnText.resizeTextMaxSize = 28;
        }
    }

    private void OnHottestClick(GameObject go)
    {
        //如果已经是状态了那就不能点击
        if ((_currentSelectBtn != null) && go == _currentSelectBtn.gameObject)
        {
            return;
        }
        // The tab is highlighted before the fetch, so the highlight changes while the list is
        // still loading.
        SetTopBtnStatus(_hottestBtn, _hottestBtnText);
        _viewModel.category = "hot";
        _viewModel.GetReplayList(() =>
        {
            RefreshItemAndScrollY();
        });
    }

    private void OnNewestClick(GameObject go)
    {
        //如果已经是状态了那就不能点击
        if ((_currentSelectBtn != null) && go == _currentSelectBtn.gameObject)
        {
            return;
        }
        SetTopBtnStatus(_newestBtn, _newestBtnText);
        _viewModel.category = "new";
        _viewModel.GetReplayList(() =>
        {
            RefreshItemAndScrollY();
        });
    }

    private void OnGetNewClick(GameObject go)
    {
        // Refetches with the current category and grade unchanged.
        _viewModel.GetReplayList(() =>
        {
            RefreshItemAndScrollY();
        });
    }

    private void OnTopClick(GameObject go)
    {

    }
    private void OnInfoClick(GameObject go)
    {
        APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("RULES_TVWALL"));
    }

    private void OnWatchClickCallBack(ReplayInfoVO vo)
    {
        // Flags the replay as started from this wall before launching it.
        _viewModel.bIsTvideoReplay = true;
        ReplayCallback(vo);
    }

    private void OnGoodClickCallBack(ReplayInfoVO vo)
    {
        // Writes the updated entry over the one with the same id, then reloads the list from the
        // view model with the false argument and rebinds the table.
        int index = _disposeReplayListVo.replays.ToList().FindIndex(x => x.id == vo.id);
        _disposeReplayListVo.replays[index] = vo;
        _disposeReplayListVo = _viewModel.GetReplayListVo(false);
        _tableView.dataSource = this;
    }

    /// <summary>
    /// Builds both sides from the replay's team actors and starts a basic PvP ladder replay. When
    /// the combat finishes and the entry is not yet marked replayed, the viewing is reported
    /// through ViewReplay. Once that completes, the cached entry is marked, so later viewings skip
    /// the report.
    /// </summary>
    protected virtual void ReplayCallback(ReplayInfoVO pvpLadderCombat)
    {
        RivalVO attacker = RivalVO.Initialize(pvpLadderCombat.attackerTeam.actor);
        RivalVO defender = RivalVO.Initialize(pvpLadderCombat.defenderTeam.actor);
        GameUtil.StartReplayCombat(
            attacker,
            defender,
            pvpLadderCombat.id,
            CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC,
            false,
            () =>
            {
                if (!pvpLadderCombat.replayed)
                {
                    _viewModel.ViewReplay(pvpLadderCombat.id.ToString(), () =>
                    {
                        _viewModel.GetReplayVo(pvpLadderCombat.id).replayed = true;
                        RefreshItem();
                    });
                }
            });
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        try
        {
            // Also toggles the empty-list message, which is shown for zero replays. If the list or
            // its array is null, the exception is caught, a debug line is logged and zero rows are
            // reported.
            _nullText.gameObject.SetActive(_disposeReplayListVo.replays.Length == 0);
            return _disposeReplayListVo.replays.Length;
        }
        catch (Exception)
        {
            Log.Debug("_viewModel.GetDisposeReplayListVo() is null !");
            return 0;
        }
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row uses the template's height.
        return _itemObj.GetComponent<RectTransform>().sizeDelta.y;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Pooled cells are looked up by the template's reuse identifier. Only freshly cloned cells
        // get the watch and like callbacks, so reused cells keep the ones bound when they were
        // created.
        var cell = _tableView.GetReusableCell(_tvideoItem.reuseIdentifier) as TvideoItem;
        if (cell == null)
        {
            cell = Instantiate(_tvideoItem) as TvideoItem;
            cell.Init(OnWatchClickCallBack, OnGoodClickCallBack);
            cell.transform.localPosition = Vector3.one;
        }
        // Each call fills the cell with the replay at that row and activates it.
        cell.RefrestCell(_disposeReplayListVo.replays[row]);
        cell.gameObject.SetActive(true);
        return cell;
    }
}
