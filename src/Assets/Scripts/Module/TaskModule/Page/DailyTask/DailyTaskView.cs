/*
 * Shows the daily task dialog, made of a chest that fills with task credit, a pooled list of
 * TaskItem rows, and countdowns to the next task refresh and to the daily reset. Init hooks the
 * view model's ChangeHandler to Refresh, and AddListener adds the chest-open, award-claim and
 * replace callbacks that RemoveListener drops again. RefreshData and Refresh run the same four
 * steps: build the chest, rebuild the rows, then start the two timers. The timers tick through
 * TickUtil and are stopped in OnExit. Claiming a task award redraws everything, then rewinds the
 * credit bar to its pre-award value and counts it up again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DailyTaskView : MiddleDialog
{
    public const string UI_RES_NAME = "DailyTaskPanel";

    private UIButton _closeButton;
    private UIText _titleText;
    private UIText _chestNameText;
    private UIText _leftDescribeText;
    private UIText _sliderText;
    private UIText _refreshTimeText;
    private Slider _chestSlider;
    private ScrollRect _scrollView;
    private GameObject _chestBox;
    private GameObject _rtCamera;
    /// <summary>
    /// Hidden template row; every list row is cloned from it in RefreshTaskView.
    /// </summary>
    private TaskItem _taskItem;
    private GameObject _refreshTimeItem;

    private ChestAnimation _chestAnimation;

    private Image _taskPointImage;
    private GameObject _startPos;
    private GameObject _firstPos;
    private GameObject _secondPos;

    /// <summary>
    /// Row pool; it only grows, and rows beyond the current task count are kept hidden.
    /// </summary>
    private List<TaskItem> _taskItemList = new List<TaskItem>();
    /// <summary>
    /// Flying point icons still animating; each one is removed as its animation ends.
    /// </summary>
    private List<Image> _taskPointImageList = new List<Image>();

    private TaskViewModel _viewModel;
    private List<ActorTask> _actorTasks;
    private int _chestCurrentValue;
    private int _chestMaxValue;
    private Chest _chest;
    /// <summary>
    /// Server-time milliseconds of the next task refresh, copied from the dashboard in
    /// RefreshTaskView.
    /// </summary>
    private long _nextRefreshTime;
    private long timeId;
    /// <summary>
    /// Daily replace limit, read from config once in Init.
    /// </summary>
    private int _dayPerReplaceLimit;
    /// <summary>
    /// Set by RefreshReplaceCount and passed to every row.
    /// </summary>
    private bool _canReplace;
    private GameObject _boxLight;
    private GameObject _taskPointEffect;

    public DailyTaskView() { }

    public override void Init()
    {
        base.Init();
        _dayPerReplaceLimit = ConfigValue.GetDailyTaskReplaceLimit();
        InitComponent();
        _viewModel = APIGame.viewModelManager.taskViewModel;
        // Any change in the view model reruns the full Refresh.
        _viewModel.ChangeHandler += Refresh;
    }

    private void InitComponent()
    {
        _closeButton = uiComponents.buttons[0] as UIButton;
        _titleText = uiComponents.texts[0] as UIText;
        _titleText.text = APIGame.LOC_TEXT("TASK_TEXT_001");
        _chestNameText = uiComponents.texts[1] as UIText;
        _leftDescribeText = uiComponents.texts[2] as UIText;
        UIUtils.SetFixFontSize(_leftDescribeText);
        _leftDescribeText.text = APIGame.LOC_TEXT("TASK_TEXT_004");
        _sliderText = uiComponents.texts[3] as UIText;
        _chestSlider = uiComponents.sliders[0];
        _scrollView = uiComponents.scrollRects[0];
        _chestBox = uiComponents.objs[0];
        _rtCamera = uiComponents.objs[1];
        // The template gets its TaskItem, is hidden and is moved under this view, so it never
        // shows in the list itself; clones go into the scroll view content.
        _taskItem = uiComponents.objs[2].AddComponent<TaskItem>();
        _taskItem.gameObject.SetActive(false);
        _refreshTimeItem = uiComponents.objs[3];
        _refreshTimeText = uiComponents.texts[4] as UIText;
        MaskableGraphic natural = _refreshTimeItem.GetComponent<MaskableGraphic>();
        UIUtils.GreyImage(natural);
        _taskItem.transform.SetParent(transform);
        _chestAnimation = _rtCamera.AddComponent<ChestAnimation>();
        _chestAnimation.Initialize();

        _taskPointImage = uiComponents.images[0];
        _startPos = uiComponents.objs[4];
        _firstPos = uiComponents.objs[5];
        _secondPos = uiComponents.objs[6];

        _boxLight = uiComponents.objs[7];
        _taskPointEffect = uiComponents.objs[8];
        // The point effect replays each time the TASKPOINT_ARRIVE_ANIMATOR event fires on the
        // game's root object.
        superFunction.SuperFunction.Instance.AddEventListener(APIGame.Instance().gameObject, "TASKPOINT_ARRIVE_ANIMATOR", PlayGuildPointEffect);
    }

    private void PlayGuildPointEffect(int _index)
    {
        // Switching off before on makes the object activate afresh even when it is already active.
        _taskPointEffect.SetActive(false);
        _taskPointEffect.SetActive(true);
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        CreateChest();
        RefreshTaskView();
        RefreshTime();
        RefreshReplaceTaskTime();
    }

    private void Refresh()
    {
        // Same steps as RefreshData, without new data.
        CreateChest();
        RefreshTaskView();
        RefreshTime();
        RefreshReplaceTaskTime();
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = Close;
        UIEventTrigger.Get(_chestBox).onClick = OnClickChest;
        _viewModel.OpenTaskChestCallBack += OpenChestCallBack;
        _viewModel.OnPickTaskCallBack += OnPickTaskAwardCallBack;
        _viewModel.OnReplaceTaskCallBack += RefreshTaskView;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
        _viewModel.OpenTaskChestCallBack -= OpenChestCallBack;
        _viewModel.OnPickTaskCallBack -= OnPickTaskAwardCallBack;
        _viewModel.OnReplaceTaskCallBack -= RefreshTaskView;
    }

    public override void OnExit()
    {
        base.OnExit();
        // Both per-second ticks are stopped so they don't keep updating this view after it closes.
        TickUtil.StopPerSecondTick(RefreshTimeItem);
        TickUtil.StopPerSecondTick(RefreshReplaceTask);
    }

    //创建宝箱
    private void CreateChest()
    {
        // The chest is chosen by the code in today's record. RefreshLeftView is handed to
        // UpdateAnimation as its callback, so the left panel is filled from there.
        string code = _viewModel.actorTaskDashboard.dailyTaskRecord.chestCode;
        _chest = DataHelper.GetChest(code);
        _chestAnimation.UpdateAnimation(_chest.resource.animation, RefreshLeftView);
    }

    private void RefreshLeftView()
    {
        _chestNameText.text = APIGame.LOC_TEXT(_chest.name);
        int value = _viewModel.actorTaskDashboard.dailyTaskRecord.credit;
        int maxValue = _viewModel.actorTaskDashboard.dailyTaskRecord.creditRequirement;
        _chestSlider.maxValue = maxValue;
        _chestSlider.value = value;
        _sliderText.text = string.Format("{0}/{1}", value, maxValue);
        // A full bar (credit at or above the requirement) lights the box and plays the unlocked
        // animation. Otherwise the light is off and the idle animation is started only when the
        // chest is not already idle.
        if (value >= maxValue)
        {
            _boxLight.SetActive(true);
            _chestAnimation.PlayAnimation(ChestState.unlocked);
            UIEventTrigger.Get(_chestBox).onClick = OnClickChest;
        }
        else
        {
            _boxLight.SetActive(false);
            if (_chestAnimation._chestAC.ChestState != ChestState.idle)
            {
                _chestAnimation.PlayAnimation(ChestState.idle);
            }
            UIEventTrigger.Get(_chestBox).onClick = OnClickChest;
        }
    }

    //任务点动效
    private void TaskPointAnimation(Task task)
    {
        // The dashboard credit already includes this award, so the bar goes back to the pre-award
        // value first. With credit 60, award 20 and requirement 100, it shows 40/100 and later
        // counts to 60/100. task.credit must be an integer string.
        int addValue = int.Parse(task.credit);
        int maxValue = _viewModel.actorTaskDashboard.dailyTaskRecord.creditRequirement;
        int currentValue = _viewModel.actorTaskDashboard.dailyTaskRecord.credit;

        if (addValue == 0)
        {
            return;
        }

        // The bar is moved only when the pre-award value is below the requirement, but the label
        // is always rewound.
        if (currentValue - addValue < maxValue)
        {
            _chestSlider.value = currentValue - addValue;
            _chestSlider.maxValue = maxValue;
        }
        _sliderText.text = string.Format("{0}/{1}", currentValue - addValue, maxValue);
        double num = GetTaskPointImageNum(30);

        //金币数值飘动

        Sequence sequence = DOTween.Sequence();
        // At 0.1 s a GOLD_DROP notice carries the amount from the start marker to the second
        // marker; at 0.8 s the bar starts counting up.
        sequence.InsertCallback(0.1f, () =>
        {
            GameData.actor.Notify("GOLD_DROP", new GameAward { startTransform = _startPos.transform.position, endTransform = _secondPos.transform.position, targetNumber = addValue, targetType = 5 });
        });
        sequence.InsertCallback(0.8f, () =>
        {
            //任务点动画
            SliderAnimation(addValue);
        });
    }

    /// <summary>
    /// Returns floor(log10(exp)) + 3: 30 gives 1 + 3 = 4, and 100 gives 2 + 3 = 5.
    /// </summary>
    private double GetTaskPointImageNum(double exp)
    {
        double a = Math.Log10(exp);
        double b = Math.Floor(a) + 3;
        return b;
    }

    private void CreateTaskPointIcon(int count)
    {
        // Each icon starts on the start marker and is sent to a random point in a 3 by 1 box
        // centred on it, with x offset -1.5 to 1.5 and y offset -0.5 to 0.5.
        for (int i = 0; i < count; i++)
        {
            Vector2 randomValue = new Vector2
            {
                x = UnityEngine.Random.Range(0, 3f),
                y = UnityEngine.Random.Range(0, 1f)
            };
            Vector3 pos = new Vector3(randomValue.x - 1.5f, randomValue.y - 0.5f, 0) + _startPos.transform.position;
            Image image = Instantiate(_taskPointImage, transform, false);
            image.gameObject.SetActive(true);
            image.transform.position = _startPos.transform.position;
            _taskPointImageList.Add(image);
            TaskPointIconAnimation(image, pos);
        }
    }


    /// <summary>
    /// An icon jumps to its scatter point in 0.3 s, hops in place for 0.3 s and waits 0.2 s. It
    /// then follows a CatmullRom curve through the first and second markers in 0.6 s, and is
    /// finally taken off the list and destroyed.
    /// </summary>
    private void TaskPointIconAnimation(Image image, Vector3 position)
    {
        Vector3 firstPos = position;
        Vector3 secondPos = _firstPos.transform.position;
        Vector3 endPos = _secondPos.transform.position;
        float parabolaTime = 0.3f;
        float intervalTime = 0.2f;
        float moveTime = 0.6f;
        Sequence sequence = DOTween.Sequence();
        Tween firstTween = image.transform.DOJump(firstPos, 1.3f, 0, parabolaTime).SetEase(Ease.Linear);
        sequence.Append(firstTween).AppendCallback(() =>
        {
            // Snapped to the target so the second jump starts exactly there.
            image.transform.position = firstPos;
            Sequence iconSequence = DOTween.Sequence();
            Tween secondTween = image.transform.DOJump(firstPos, 0.6f, 0, 0.3f).SetEase(Ease.Linear);
            iconSequence.Append(secondTween);
            iconSequence.AppendInterval(intervalTime);
            iconSequence.Append(image.transform.DOPath(new Vector3[] { secondPos, endPos }, moveTime, PathType.CatmullRom).SetEase(Ease.InOutQuad));

            iconSequence.AppendCallback(() =>
             {
                 _taskPointImageList.Remove(image);
                 Destroy(image.gameObject);
            });
           
        });
    }

    private void SliderAnimation(int addPoint)
    {
        if (addPoint == 0)
            return;

        int currentPoint = _viewModel.actorTaskDashboard.dailyTaskRecord.credit;
        int maxPoint = _viewModel.actorTaskDashboard.dailyTaskRecord.creditRequirement;
        // Tweens from the pre-award value up to the current credit over 0.5 s. The label follows
        // every step, but the bar moves only when the start was below the requirement.
        DOTween.To(() => currentPoint - addPoint, (x) =>
        {
            if (currentPoint - addPoint < maxPoint)
            {
                _chestSlider.value = x;
            }
            _sliderText.text = string.Format("{0}/{1}", x, maxPoint);
        }, currentPoint, 0.5f);
    }

    private void OpenChestCallBack()
    {
        CreateChest();
    }

    private void OnPickTaskAwardCallBack(Task task)
    {
        // The panel and rows are redrawn with the new totals first, then TaskPointAnimation
        // rewinds the bar and label and plays the count-up.
        RefreshLeftView();
        RefreshTaskView();
        TaskPointAnimation(task);
    }

    //点击宝箱
    private void OnClickChest(GameObject go)
    {
        int value = _viewModel.actorTaskDashboard.dailyTaskRecord.credit;
        int maxValue = _viewModel.actorTaskDashboard.dailyTaskRecord.creditRequirement;
        // A full chest is opened through the view model, whose OpenTaskChestCallBack rebuilds it.
        // Otherwise a StoryModule event shows the chest's contents in its idle state, with the
        // TASK_TEXT_004 text.
        if (value >= maxValue)
        {
            _viewModel.OpenTaskChest();
        }
        else
        {
            ActorRankingAwardVO vo = ActorRankingAwardVO.Initialize(_chest, ChestState.idle);
            string timeDesc = StringUtils.fmt(APIGame.LOC_TEXT("TASK_TEXT_004"));
            APIGame.moduleManager.DispaterEventToModule("StoryModule", "StoryChapterAward_show", new object[] { vo, timeDesc });
        }
    }

    private void RefreshTaskView()
    {
        RefreshReplaceCount();
        // Rows follow the view model's sort order of the dashboard tasks.
        _actorTasks = _viewModel.SortActorTaskList(_viewModel.actorTaskDashboard.tasks);
        _nextRefreshTime = _viewModel.actorTaskDashboard.dailyTaskRecord.nextRefreshTime;

        // Every pooled row is hidden first. The loop below then adds rows until the pool holds one
        // per task, and shows and refills rows 0 to count-1; surplus rows from a longer earlier
        // list stay hidden.
        for (int i = 0; i < _taskItemList.Count; i++)
        {
            _taskItemList[i].gameObject.SetActive(false);
        }

        for (int j = 0; j < _actorTasks.Count; j++)
        {
            if (_taskItemList.Count < _actorTasks.Count)
            {
                TaskItem item = Instantiate(_taskItem, _scrollView.content, false);
                item.gameObject.SetActive(false);
                _taskItemList.Add(item);
            }

            _taskItemList[j].gameObject.SetActive(true);
            _taskItemList[j].Initialize();
            _taskItemList[j].UpdatePrefab(_actorTasks[j], _canReplace);

            // Handlers are reassigned on each refresh. They find their row through
            // GetComponentInParent, not through a captured index.
            UIEventTriggerInScrollRect.Get(_taskItemList[j].canReplaceButton).onClick = OnClickReplaceButton;
            UIEventTriggerInScrollRect.Get(_taskItemList[j].canNotReplaceButton).onClick = OnClickNotReplaceButton;
        }

        // The refresh row shows only while the next refresh is still ahead, and it is kept as the
        // last child so it sits below the tasks.
        _refreshTimeItem.gameObject.SetActive(_nextRefreshTime - TimeUtil.ServerMilliseconds > 0);
        _refreshTimeItem.transform.SetAsLastSibling();
        RefreshTime();
        GameUtil.FixFacebookTask();
    }

    private void OnClickReplaceButton(GameObject go)
    {
        // Replacing happens only after OK in the confirm window; the view model's
        // OnReplaceTaskCallBack then redraws the rows.
        TaskItem taskItem = go.GetComponentInParent<TaskItem>();
        TipContent msgContent = TipContent.CreateTodoTip(APIGame.LOC_TEXT_N("TASK_TEXT_007"), APIGame.LOC_TEXT("BUTTON_011"), APIGame.LOC_TEXT("BUTTON_007"));
        SmallWindowView.Show(msgContent, (type) =>
        {
            if (type == AlertDialog.OK)
            {
                Log.Debug("替换",taskItem.actorTask.task.task.name);
                _viewModel.ReplaceDailyTask(taskItem.actorTask);
            }
        });
    }


    private void OnClickNotReplaceButton(GameObject go)
    {
        // The toast shows the time left until the daily reset as HH:mm:ss.
        Toast.Show(APIGame.LOC_TEXT("TASK_TEXT_008", TipRemainingTime()));
    }

    //刷新任务替换次数
    private void RefreshReplaceCount()
    {
        // Replacing is allowed while today's count is below the limit. With a limit of 3, a count
        // of 2 allows it and a count of 3 does not.
        if (_viewModel.actorTaskDashboard.dailyTaskReplaceCount < _dayPerReplaceLimit)
        {
            _canReplace = true;
        }
        else
        {
            _canReplace = false;
        }
    }

    private void RefreshTime()
    {
        _refreshTimeItem.gameObject.SetActive(_nextRefreshTime - TimeUtil.ServerMilliseconds > 0);
        // With three or more tasks the refresh row stays hidden even when a refresh is pending.
        if (_actorTasks.Count >= 3)
        {
            _refreshTimeItem.gameObject.SetActive(false);
        }
        _refreshTimeItem.transform.SetAsLastSibling();
        TickUtil.TickPerSecond(RefreshTimeItem);
    }

    private void RefreshTimeItem()
    {
        long time = _nextRefreshTime - TimeUtil.ServerMilliseconds;
        // At zero the tick stops. If the row was still shown, the tasks are reloaded with
        // RefreshTaskView as callback and the row is hidden, and the label then shows a zero time.
        if (time <= 0)
        {
            time = 0;
            TickUtil.StopPerSecondTick(RefreshTimeItem);
            if (_refreshTimeItem.gameObject.activeSelf)
            {
                _viewModel.RefreshActorTask(RefreshTaskView);
                _refreshTimeItem.gameObject.SetActive(false);
            }
        }
        string timeDesc = TimeUtil.Format(time, "HH:mm:ss", false);
        _refreshTimeText.text = APIGame.LOC_TEXT("TASK_TEXT_006", timeDesc);
    }

    private void RefreshReplaceTaskTime()
    {
        TimeSpan timeSpan = RemainingTime();
        long time = (long)timeSpan.TotalMilliseconds;
        // 600000 ms is ten minutes, so the reset countdown ticks only when the daily reset is less
        // than ten minutes away.
        if (time < 600000)
        {
            TickUtil.TickPerSecond(RefreshReplaceTask);
        }
    }
    private void RefreshReplaceTask()
    {
        TimeSpan timeSpan = RemainingTime();
        long time = (long)timeSpan.TotalMilliseconds;
        // At the reset the tick stops and the task list is reloaded.
        if (time <= 0)
        {
            time = 0;
            TickUtil.StopPerSecondTick(RefreshReplaceTask);
            _viewModel.RefreshActorTask(RefreshTaskView);
        }
        string timeDesc2344 = TimeUtil.Format(time, "HH:mm:ss", false);
        Log.Debug(">>>>>>>", timeDesc2344);
    }

    private TimeSpan RemainingTime()
    {
        //现在时间
        //当前时间是否已过服务器时间5点
        Log.Debug("服务器时间>>>>>>", TimeUtil.ServerDate);
        DateTime startTime;
        // The reset is at 5:00 server time. Up to 04:59:59 the target is 05:00 today; from 05:00
        // on it is today's 23:59:59 plus 5 h 2 s, which is 05:00:01 the next day. At 03:10 the
        // span is 1:50:00, and at 14:00 it is 15:00:01.
        if (TimeUtil.ServerDate.Hour <= 4)
        {
            startTime = DateTime.Parse(TimeUtil.ServerDate.ToString("d") + " 5:00:00");
        }
        else
        {
            DateTime endTime = DateTime.Parse(TimeUtil.ServerDate.ToString("d") + " 23:59:59");
            //加上5小时2秒的毫秒值
            long time = TimeUtil.DateToMilliseconds(endTime) + 5 * 3600 * 1000L + 2 * 1000L;
            startTime = TimeUtil.MillisecondsToDate(time);
        }
        DateTime endDate = TimeUtil.ServerDate;
        TimeSpan timeSpan = startTime - endDate;
        return timeSpan;
    }

    private string TipRemainingTime()
    {
        TimeSpan timeSpan = RemainingTime();
        // The span is formatted by parsing its text as a time of day, so 01:50:00 comes out as
        // 01:50:00.
        string time = DateTime.Parse(timeSpan.ToString()).ToString("HH:mm:ss");
        return time;
    }
}
