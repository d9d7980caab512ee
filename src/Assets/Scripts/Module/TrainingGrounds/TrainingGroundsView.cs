/*
 * Lists training chapters as rows of a table. Each row is a TrainingLevelCell holding that
 * chapter's train items, laid out in 6 or 7 columns depending on the screen's aspect ratio.
 * OnEnter loads the chapters from the view model, OnEnterComplete binds the table, and the table
 * then asks for row counts, heights and cells. Each row's height is measured when the row is
 * filled and cached for later height queries. Tapping a train item sends its site to the training
 * module to open the quest dialog, and the view model's refresh event reloads the chapters and
 * rebinds the table.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TrainingGroundsView : FullScreenWindowView, ITableViewDataSource
{
    public const string UI_RES_NAME = "TrainingGroundsPanel";

    #region Ui
    public TableView tableView;
    public ScrollRect scrollView;
    public GameObject levelCellPrefab;
    #endregion

    #region Private Field

    private TrainingLevelCell _trainingLevelCell;

    private float _screenHeight;

    private float _screenWidth;

    /// <summary>
    /// Train items per row; recomputed from the screen aspect in Init.
    /// </summary>
    private int _column = 6;

    /// <summary>
    /// Measured height of each filled row, keyed by row index.
    /// </summary>
    private Dictionary<int, float> _rowHeightsDic;

    private TrainingGroundsViewModel _viewModel;

    private Dictionary<int, ActorChapter> _actorChapters;
    #endregion

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        InitComponent();
        // Replaces the TableView field with a fresh component added to the scroll view.
        tableView= scrollView.gameObject.AddComponent<TableView>();
        // The prefab becomes a hidden template under this view, and rows are cloned from it.
        _trainingLevelCell = levelCellPrefab.AddComponent<TrainingLevelCell>();
        _trainingLevelCell.transform.SetParent(transform);
        _trainingLevelCell.gameObject.SetActive(false);
        _screenHeight = APIGame.viewManager.ScreenHeight;
        _screenWidth = APIGame.viewManager.ScreenWidth;
        _column = GetTrainingLevelCellColumn(_screenWidth, _screenHeight);
        _rowHeightsDic = new Dictionary<int, float>();
        _viewModel = APIGame.viewModelManager.trainingGroundsViewModel;
        APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, delegate (object stackTopView)
        {
            if ((stackTopView as BaseView) == this)
            {
                APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("HEADER_TEXT_010"));
            }
        });

    }

    private void InitComponent()
    {
        scrollView = uiComponents.scrollRects[0];
        levelCellPrefab = uiComponents.objs[0];
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _viewModel.GetActorChapters();
        _actorChapters = _viewModel.GetActorChapters();
        Debug.Log(string.Concat("132132132132132132132=>", _actorChapters.Count));
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        tableView.dataSource = this;
        // 1 is the top of the scroll range, so the list opens at its first chapter.
        scrollView.verticalNormalizedPosition = 1;
    }

    public override void AddListener()
    {
        base.AddListener();
        _viewModel.RefreshTrainingGround += RefreshTrainingGround;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        _viewModel.RefreshTrainingGround -= RefreshTrainingGround;
    }

    #region 父节点数据
    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return _actorChapters.Count;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return GetCellHeightByRow(row);
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Reused cells keep the column count and components set when they were first cloned.
        var cell = tableView.GetReusableCell(_trainingLevelCell.reuseIdentifier) as TrainingLevelCell;

        if (cell == null)
        {
            cell = Instantiate(_trainingLevelCell) as TrainingLevelCell;
            cell.transform.localScale = Vector3.one;
            cell.gameObject.SetActive(true);
            cell.column = _column;
            cell.InitComponent();
        }
        cell.name = "TrainingLevelCell" + row;
        // Rows are zero-based, but chapters are looked up by key row + 1: row 0 shows the chapter
        // stored under key 1.
        RefreshTrainingLevelCell(row, _actorChapters[row+1], cell);
        return cell;
    }

    private void OnClickTrainingLevel(GameObject go)
    {
        TrainItem trainItem = go.GetComponent<TrainItem>();
        APIGame.moduleManager.DispaterEventToModule("TrainingGroundsModule", "TrainingGroundsHeroQuest_show", trainItem.actorSite);
    }

    #endregion

    /// <summary>
    /// 刷新父节点
    /// </summary>
    private void RefreshTrainingLevelCell(int row, ActorChapter actorChapter, TrainingLevelCell cell)
    {
        cell.ClearTrainingLevelCell();
        cell.SetTrainingLevelCell(actorChapter);
        // The height is recorded and the table is told the row changed, so the next height query
        // returns this measured value instead of the template's.
        _rowHeightsDic[row] = cell.height;
        tableView.NotifyCellDimensionsChanged(row);
        foreach (var trainItem in cell.trainItemList)
        {
            // Handlers are reassigned on every fill, so the items of a reused cell also point at
            // this view's click handler.
            UIEventTriggerInScrollRect.Get(trainItem.gameObject).onClick = OnClickTrainingLevel;
        }
    }

    /// <summary>
    /// 刷新训练大地
    /// </summary>
    private void RefreshTrainingGround()
    {
        // Reassigning the data source makes the table reload with the new chapters.
        _actorChapters = _viewModel.GetActorChapters();
        tableView.dataSource = this;
    }

    /// <summary>
    /// 设置训练大地等级数量
    /// </summary>
    private int GetTrainingLevelCellColumn(double width, double height)
    {
        // Compares the aspect ratio, rounded to two places, with 16:9, which also rounds to 1.78.
        // For example, 1920x1080 gives 1.78, which is not below it, so 7 columns; 1024x768 gives
        // 1.33, so 6.
        double screenScale = System.Math.Round( width / height ,2);
        double altScreenScale = System.Math.Round((16.0f / 9.0f), 2);
        if (screenScale < altScreenScale)
        {
            return 6;
        }
        return 7;
    }

    /// <summary>
    /// 获取父节点高度
    /// </summary>
    private float GetCellHeightByRow(int row)
    {
        // Rows not filled yet use the template's height.
        if (_rowHeightsDic.ContainsKey(row))
        {
            return _rowHeightsDic[row];
        }
        return _trainingLevelCell.height;
    }
}
