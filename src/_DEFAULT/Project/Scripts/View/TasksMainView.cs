/*
 * Lists the player's tasks in a scrolling table, one row per task, with a claim button on
 * completed tasks. RefreshData asks the task view model to turn the nested task map into a sorted
 * list. OnEnterComplete then makes the view the table's data source and scrolls to the top. When
 * the view model raises OnTaskPickCallBack, the list is replaced and the data source reassigned so
 * the table rebuilds. Each TaskMainCell sends a completed task to the task module's reward event.
 * For other tasks it opens one of two uncompleted-task views, chosen from the first segment of the
 * task's path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TasksMainView : BigDialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "TaskMainPanel";

    TaskViewModel _viewModel;

    Button _closeButton;
    UIText _titleText;
    ScrollRect _scrollRect;
    TableView _tableView;
    TaskMainCell _cell;
    GameObject _cellItem;
    List<ActorTask> _actorTaskList;

    public TasksMainView()
    {
    }

    public override void Init()
    {
        base.Init();

        _viewModel = APIGame.viewModelManager.taskViewModel;
        InitComponent();
        InitStaticalLabels();
    }

    void InitComponent()
    {
        _closeButton = uiComponents.buttons[0];
        _titleText = uiComponents.texts[0] as UIText;
        _scrollRect = uiComponents.scrollRects[0];
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
        _cellItem = uiComponents.objs[0];
        _cell = _cellItem.AddComponent<TaskMainCell>();
        _cellItem.transform.SetParent(transform);
        // The template cell stays inactive under the view; clones made in GetCellForRowInTableView
        // are activated per row.
        _cellItem.SetActive(false);
    }

    void InitStaticalLabels()
    {
        _titleText.text = APIGame.LOC_TEXT("TASK_TEXT_001");
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _actorTaskList = _viewModel.SortActorTaskList(data as IntJsonMap<IntJsonMap<ActorTask>>);
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        // Setting the data source makes the table read rows from _actorTaskList; a normalized
        // position of 1 is the top of the scroll range.
        _tableView.dataSource = this;

        _scrollRect.verticalNormalizedPosition = 1;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = OnClickClose;
        // RemoveListener removes this same handler, so a closed view stops receiving task updates;
        // the two must stay paired.
        _viewModel.OnTaskPickCallBack += OnTaskPickCallBack;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
        _viewModel.OnTaskPickCallBack -= OnTaskPickCallBack;
    }

    public void OnTaskPickCallBack(List<ActorTask> actorTasks)
    {
        _actorTaskList = actorTasks;
        _tableView.dataSource = this;
    }


    #region 内部函数

    public void OnClickClose(GameObject obj)
    {
        Close(obj);
    }

    #endregion

    #region table view datasource
    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        // A null list, before RefreshData or a callback has set one, yields zero rows.
        return _actorTaskList != null ? _actorTaskList.Count : 0;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return 75;
    }


    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        var cell = _tableView.GetReusableCell(_cell.reuseIdentifier) as TaskMainCell;
        if (cell == null)
        {
            // A new clone is bound once through Initialize, which also registers its click
            // handlers; a reused cell keeps those handlers and only gets new data in UpdatePrefab.
            cell = GameObject.Instantiate(_cell);
            cell.Initialize(cell.gameObject, this);
            cell.transform.localScale = Vector3.one;
        }
        cell.UpdatePrefab(_actorTaskList[row], row);
        cell.gameObject.SetActive(true);
        return cell;
    }
    #endregion

}

/// <summary>
/// Cell for one task row. It keeps the ActorTask last given to UpdatePrefab, and both click
/// handlers act on that task.
/// </summary>
class TaskMainCell : TableViewCell
{
    private TasksMainView _tasksMainView;
    private UIComponents _uicomponents;

    private Button _claimButton;
    private Image _itemBg;
    private UIText _taskName;
    private UIText _numTest;
    private UIText _claimText;

    private int _row;
    private ActorTask _actorTask;

    public void Initialize(GameObject go, TasksMainView tasksMainView)
    {
        _uicomponents = go.GetComponent<UIComponents>();
        _tasksMainView = tasksMainView;
        InitComponets();
        _claimText.text = APIGame.LOC_TEXT("TASK_TEXT_002");
    }

    void InitComponets()
    {
        _taskName = _uicomponents.texts[0] as UIText;
        _numTest = _uicomponents.texts[1] as UIText;
        _claimText = _uicomponents.texts[2] as UIText;

        _claimButton = _uicomponents.buttons[0];
        _itemBg = _uicomponents.images[0];

        // The handlers read _actorTask when clicked, not when registered, so a reused cell acts on
        // the row it currently shows.
        _claimButton.onClick.AddListener(OpenTaskOnClick);

        UIEventTriggerInScrollRect.Get(_itemBg.gameObject).onClick = ClickBg;
    }

    private void OpenTaskOnClick()
    {
        APIGame.moduleManager.DispaterEventToModule("TaskModule", "TaskModule_TaskReward_show", _actorTask);
    }

    private void ClickBg(GameObject _go)
    {
        // Tapping the background of a completed task does the same as the claim button; for any
        // other status it opens an uncompleted-task view.
        if (_actorTask.status == GameConstant.TASK_STATUS_COMPLETED)
        {
            OpenTaskOnClick();
        }
        else
        {
            OpenUncompletedPanel();
        }
    }

    public void UpdatePrefab(ActorTask actorTask, int row)
    {
        _row = row;
        _actorTask = actorTask;
        _taskName.text = actorTask.task.description;

        // A completed task shows the claim button and the bg_language_2 background. Any other
        // status shows the progress text, formatted from the task's template and the current
        // progress, on bg_language_1.
        if (actorTask.status == GameConstant.TASK_STATUS_COMPLETED)
        {
            _claimButton.gameObject.SetActive(true);
            _numTest.gameObject.SetActive(false);
            _numTest.gameObject.SetActive(false);

            UIUtils.SetSprite(_itemBg, "bg_language_2");

        }
        else
        {
            _claimButton.gameObject.SetActive(false);

            _numTest.gameObject.SetActive(true);
            _numTest.gameObject.SetActive(true);
            _numTest.text = StringUtils.fmt(actorTask.task.progressTemplate, actorTask.progress);

            UIUtils.SetSprite(_itemBg, "bg_language_1");
        }
    }

    /// <summary>
    /// Maps the first path segment of a task to the uncompleted view to open: 0 opens
    /// TaskUncompletedView and 1 opens TaskUncompletedView2. A segment not in the table opens
    /// nothing.
    /// </summary>
    private static Dictionary<string, int> modDic = new Dictionary<string, int>(8)
    {
        {"openSite",0},
        {"openChallenge",0},
        {"openBasicTraining",0},
        {"openLadder",0},
        {"openEndless",0},
        {"openShop",0},
        {"openFacebookLike",0},
        {"showTip",1}

    };

    /// <summary>
    ///  任务打开界面
    /// </summary>
    private void OpenUncompletedPanel()
    {
        Task task=DataHelper.GetTask(_actorTask.taskId);
        // The path is split on semicolons and only the first piece is looked up; for example, a
        // path beginning with showTip selects 1 and opens TaskUncompletedView2.
        string[] resPathStr=task.path.Split(';');
        string modName = resPathStr[0];

        int _num = 0;
        if (modDic.TryGetValue(modName, out _num))
        {

            switch (_num)
            {
                case 0:
                    APIGame.viewManager.ShowView<TaskUncompletedView>(_actorTask);
                    break;
                case 1:
                    APIGame.viewManager.ShowView<TaskUncompletedView2>(_actorTask);
                    break;
                default:
                    break;
            }
        }

    }
}
