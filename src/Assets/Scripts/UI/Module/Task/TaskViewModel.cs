/*
 * Loads and acts on the actor's task dashboard: fetching it, sorting tasks for display, opening
 * the daily credit chest, showing and claiming task rewards, and replacing daily tasks. Each
 * successful fetch stores the latest ActorTaskDashboard in actorTaskDashboard. OpenTaskChest later
 * writes into that stored dashboard, so a fetch must come first. Several actions finish by posting
 * a notice through GameData.actor.Notify whose name is one HandleNotification handles.
 * HandleNotification turns those names into another fetch or into one of the public callbacks.
 * Reward and chest display are handed to other modules through DispaterEventToModule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using superFunction;
using UnityEngine;

public class TaskViewModel : ViewModel
{
    /// <summary>
    /// Filled as out targets by SortActorTaskList from the normal and random daily entries of the
    /// map it is given.
    /// </summary>
    private IntJsonMap<ActorTask> _dailyTasks;
    private IntJsonMap<ActorTask> _normalTasks;
    private IntJsonMap<ActorTask> _timePromotionTasks;
    
     public event Action<List<ActorTask>> OnTaskPickCallBack;
     /// <summary>
     /// Latest dashboard from the server. Each successful fetch or daily replace replaces it, and
     /// OpenTaskChest writes into it.
     /// </summary>
     public ActorTaskDashboard actorTaskDashboard { set; get; }
     public event Action OpenTaskChestCallBack;

    public event Action<Task> OnPickTaskCallBack;

    public event Action OnReplaceTaskCallBack;

    public override string[] InterestedNotifications() {
            return new string[]{ 
            "TASK_PICK_CHANGE",
            "TASK_OPEN_CHEST",
            "TASK_DAILY_REPLACE",
            "TASK_DAILY_REFRESH",
            "TASK_STATUS_CHANGE"
        };
        }
    public override void HandleNotification(Notice notice) {
        switch (notice.Name) {
            case "TASK_PICK_CHANGE":
                Log.Debug("领取任务奖励");
                // A body that is not a Task arrives as null through the as cast.
                TaskPickChange(notice.Body as Task);
                break;
            case "TASK_OPEN_CHEST":
                Log.Debug("打开任务宝箱");
                if (OpenTaskChestCallBack != null)
                    OpenTaskChestCallBack();
                break;
            case "TASK_DAILY_REPLACE":
                Log.Debug("替换任务");
                if (OnReplaceTaskCallBack != null) 
                    OnReplaceTaskCallBack();
                break;
            // Both names share one fetch through RefreshActorTask; with no callback passed, that
            // fetch ends in DispatchChange.
            case "TASK_DAILY_REFRESH":
            case "TASK_STATUS_CHANGE":
                RefreshActorTask();
                break;
            default:
                Log.Debug("nothing to do !");
                break;
        }
    }
    /// <summary>
    /// Sends no request at all when nothing subscribes to OnPickTaskCallBack. On success, the new
    /// dashboard's tasks and allTaskStatus are copied onto GameData.actor before the callback
    /// receives the picked task.
    /// </summary>
    private void TaskPickChange(Task task) {
        if (OnPickTaskCallBack == null) return;
        HUDView.Show();
        GameService.ActorTasks(
                    (ServiceResponse response) => {
                        HUDView.Remove();
                        if (GameUtil.CheckResponse(response, false)) {
                            Result<ActorTaskDashboard> actorTaskDashboardResult = response.message as Result<ActorTaskDashboard>;
                            actorTaskDashboard = actorTaskDashboardResult.result;
                            GameData.actor.tasks = actorTaskDashboard.tasks;
                            GameData.actor.allTaskStatus = actorTaskDashboard.allTaskStatus;
                            OnPickTaskCallBack(task);
                        }
                    }
                );
    }

    /// <summary>
    /// With showPanel false the fetch runs quietly, with no HUD and no TaskModule show event, but
    /// actorTaskDashboard is still replaced.
    /// </summary>
    public void OpenTaskView(bool showPanel = true) {
        if (showPanel) {
            HUDView.Show();
        }
        GameService.ActorTasks(
                (ServiceResponse response) => {
                    if (showPanel) {
                        HUDView.Remove();
                    }
                    if (GameUtil.CheckResponse(response)) {
                        Result<ActorTaskDashboard> actorTaskDashboardResult = response.message as Result<ActorTaskDashboard>;
                        actorTaskDashboard = actorTaskDashboardResult.result;
                        if (showPanel) {
                            APIGame.moduleManager.DispaterEventToModule("TaskModule", "TaskModule_DailyTask_show", null);
                        }
                    }
                }
            );
    }

    /// <summary>
    /// Merges normal and random daily tasks into one sorted list; a null map gives an empty list.
    /// Union keeps normal tasks first and drops any daily task equal to one already present, and
    /// only then is the list sorted.
    /// </summary>
    public List<ActorTask> SortActorTaskList(IntJsonMap<IntJsonMap<ActorTask>> actorTasks) {
        var taskList = new List<ActorTask>();
       
        if (actorTasks != null) {
            actorTasks.TryGetValue(GameConstant.TASK_TYPE_NORMAL, out _normalTasks);
            if (_normalTasks != null) {
                taskList = _normalTasks.Values.ToList();

            }
            actorTasks.TryGetValue(GameConstant.TASK_TYPE_RANDOM_DAILY, out _dailyTasks);
            if (_dailyTasks != null) {
                taskList = taskList.Union(_dailyTasks.Values.ToList()).ToList();
            }
        }
        SortActorTasks(taskList);
        return taskList;
    }

    private void SortActorTasks(List<ActorTask> actorTasks) {
        //先按照任务状态排序，再按照接取时间排序，再按照ID排序  
        actorTasks.Sort((a, b) => {
            if (a.status.CompareTo(b.status) != 0) {
                return b.status.CompareTo(a.status);             //需要领取的任务排在前面
            }
            else {
                if (b.acceptTime.CompareTo(a.acceptTime) != 0) {
                    return a.acceptTime.CompareTo(b.acceptTime);  //展示正在进行中的任务时，按照上次刷新时间排序
                }
                else {
                    return a.task.id.CompareTo(b.task.id);        //领取奖励后按照ID排序
                }
            }
        }
       );
    }

    /// <summary>
    /// 打开任务宝箱
    /// </summary>
    public void OpenTaskChest() {
        HUDView.Show();
        // The ChestVO is taken from the mercenaries before the request, as in the other chest
        // flows.
        ChestVO chestVO = ChestVO.Initialize(GameData.actor.mercenaries);
        GameService.OpenDailyCreditChest(
                        (ServiceResponse response) => {
                            HUDView.Remove();
                            // Success here needs both CheckResponse and response.ok.
                            if (GameUtil.CheckResponse(response) && response.ok) {
                                Result<OpenDailyTaskCreditChestResult> openChestResult = response.message as Result<OpenDailyTaskCreditChestResult>;
                                // Writes into the stored dashboard, which an earlier fetch must
                                // have set.
                                actorTaskDashboard.dailyTaskRecord = openChestResult.result.dailyRecord;
                                this.OpenChestView(openChestResult.result.chest, chestVO);
                                // TASK_OPEN_CHEST is the name HandleNotification turns into
                                // OpenTaskChestCallBack.
                                GameData.actor.Notify("TASK_OPEN_CHEST");
                            }
                        }
                    );
    }
    private void OpenChestView(ActorChest actorChest, ChestVO chestVO) {
        // Pops the current view before the chest module is shown.
        APIGame.viewManager.PopView();
        chestVO.Update(actorChest.chest.resource.animation, actorChest);
        APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenChestModule_show", chestVO);

    }
    /// <summary>
    /// 任务展示每日任务奖励
    /// </summary>
    public void OpenTaskAward(ActorTask actorTask, Vector3 animationPos) {
        List<Acquisition> acquistions = actorTask.GetAwards();
        TaskRewardView.TaskRewardViewVO vo = new TaskRewardView.TaskRewardViewVO();
        vo.title = actorTask.task.task.name;
        // A copy is used so that adding the credit entry leaves the task's own award list
        // unchanged; awards that Utils.IsEmpty reports as empty start an empty list.
        vo.rewardList = Utils.IsEmpty(acquistions) ? new List<Acquisition>() : new List<Acquisition>(acquistions);
        // credit is a string parsed as an int. A nonzero value adds an Acquisition holding only
        // that amount, with its other fields left at their defaults.
        if (int.Parse(actorTask.task.task.credit) != 0) {
            Acquisition credit = new Acquisition();
            credit.amount = int.Parse(actorTask.task.task.credit);
            vo.rewardList.Add(credit);
        }
        // Claiming waits until the reward view calls this callback, which runs PickTaskAward with
        // the same task and position.
        vo.callBack = () => {
            PickTaskAward(actorTask, animationPos);
        };
        APIGame.moduleManager.DispaterEventToModule("TaskModule", "TaskModule_TaskReward_show", vo);
    }

    /// <summary>
    /// Claims a task's award and shows it. _callBack runs after a successful display. _callback1
    /// runs after any response, failed or not, except on the chest path, which returns before
    /// reaching it.
    /// </summary>
    public void PickTaskAward(ActorTask actorTask, Vector3 go, Action _callBack = null,Action _callback1 = null) {
        HUDView.Show();
        GameService.PickTaskAward(actorTask.task.id,
            (ServiceResponse response) => {
                HUDView.Remove();
                if (GameUtil.CheckResponse(response)) {
                    //显示领取结果
                    Result<string> acquisitionMap = response.message as Result<string>;
                    List<ItemRewardCustomVo> vos = new List<ItemRewardCustomVo>();

                    List<Acquisition> acquisitions = acquisitionMap.changes.acquisitions;
                    ActorStatefulChestVO actorStatefulChestVO = acquisitionMap.changes.statefulChest;
                    // Only the task's first static award decides the path; a targetType of 8 takes
                    // the chest branch.
                    Award award = DataHelper.GetTask(actorTask.task.id).awards[0];
                    
                    if (award.targetType == 8) {
                        ChestVO _chestVO = ChestVO.Initialize(GameData.actor.mercenaries);

                        // A stateful chest picks a module by its type, replaceable-card or
                        // one-of-two, and any other type shows nothing. Without a stateful chest,
                        // a plain chest shows the award's animation with the acquisitions.
                        if (actorStatefulChestVO != null) {
                            if (actorStatefulChestVO.chest.type == GameConstant.CHEST_TYPE_CARD_REPLACABLE) {
                                _chestVO.Update(actorStatefulChestVO.chest.resource.animation, actorStatefulChestVO);
                                APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenReelectChestModule_show", _chestVO);
                            } else if (actorStatefulChestVO.chest.type == GameConstant.CHEST_TYPE_ONE_OF_TWO) {
                                _chestVO.UpdateOneOfTwo(actorStatefulChestVO);
                                APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenOneOfTwoChestModule_show", _chestVO);
                            }
                        } else {
                            _chestVO.Update(award.resource.animation, acquisitions);
                            APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenChestModule_show", _chestVO);
                        }
                        if(_callBack != null) {
                            _callBack();
                        }
                        return;
                    } else {
                        // Starts the reward display at index 0 with a fresh reward list.
                        ShowTaskAward(actorTask, acquisitions, 0, go, null);
                        if (!Utils.IsEmpty(acquisitions)) {
                            // Reports the acquisition with targetType 4 and targetId 91, the one
                            // ShowTaskAward shows as gold; List.Find gives the default value when
                            // none matches.
                            Acquisition acquisition = acquisitions.Find(entry => entry.targetType == 4 && entry.targetId == 91);
                            GameUtil.SendMoneyAcquiredEvent(acquisition, "acquire_from_task", actorTask.task.id.ToString());
                        }
                        if (_callBack != null) {
                            _callBack();
                        }
                    }
                }
                if(_callback1 != null) {
                    _callback1();
                }
            }
        );
    }
    /// <summary>
    /// Turns acquisitions into reward VOs from index onward, and can pause. A hero that
    /// CheckHeroIsNew reports as new opens SummonHeroView and returns, and a once-only eventClose
    /// listener later resumes at i + 1 with the same vos list. That hero gets no entry in vos. For
    /// example, [gold, new hero, diamond] adds gold, pauses, resumes at 2 and finally shows [gold,
    /// diamond]. The display and both notices come only from the pass that finishes the loop.
    /// </summary>
    private void ShowTaskAward(ActorTask actorTask, List<Acquisition> acquisitions, int index ,Vector3 go,List<ItemRewardCustomVo> vos) {
        // An empty or null list sends no reward display and neither notice.
        if (acquisitions == null || acquisitions.Count == 0) {
            return;
        }
        if (vos == null) {
            vos = new List<ItemRewardCustomVo>();
        }
        for (int i = index; i < acquisitions.Count; i++) {
            Acquisition acquisition = acquisitions[i];

            ItemRewardCustomVo vo = new ItemRewardCustomVo();

            if (acquisition.targetType == 1) {
                vo.itemRewardCustomType = ItemRewardCustomType.hero;
                vo.mercenaryId = acquisition.targetId;
                if (GameUtil.CheckHeroIsNew(acquisition.targetId, acquisition.amount)) {
                    SuperFunction.SuperFunctionCallBack0 callBack = delegate (int _tmpIndex) {
                        ShowTaskAward(actorTask, acquisitions, i + 1,go,vos);
                    };
                    SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject, "eventClose", callBack);
                    APIGame.viewManager.ShowView<SummonHeroView>(StaticalCardVO.Initialize(DataHelper.GetMercenary(acquisition.targetId)));
                    return;
                }
            }
            else if (acquisition.targetType == 4) {
                // For targetType 4, targetId 91 shows as gold and any other id as diamond.
                // TargetType 2 with id 11 shows as a lottery token, and every other acquisition
                // keeps the default type.
                if (acquisition.targetId == 91) {
                    vo.itemRewardCustomType = ItemRewardCustomType.gold;
                }
                else {
                    vo.itemRewardCustomType = ItemRewardCustomType.diamond;
                }
            }
            else if (acquisition.targetType == 2 && acquisition.targetId == 11) {
                vo.itemRewardCustomType = ItemRewardCustomType.lotteryToken;
            }

            vo.amount = (int)acquisition.amount;
            vos.Add(vo);
        }
        APIGame.moduleManager.DispaterEventToModule("MailModule", "MailModule_ItemReward_show", vos);

        // Posts TASK_PICK_CHANGE with the static task, a name HandleNotification passes to
        // TaskPickChange for a fresh dashboard fetch.
        GameData.actor.Notify("TASK_PICK_CHANGE", actorTask.task.task);
        GamePruduct prdocut = new GamePruduct();
        prdocut.startGO = go;
        prdocut.data = vos;
        // PRODUCT_DROP carries the reward list with go as its start position.
        GameData.actor.Notify("PRODUCT_DROP", prdocut);
    }
    /// <summary>
    /// 替换每日任务
    /// </summary>
    public void ReplaceDailyTask(ActorTask actorTask) {
        HUDView.Show();
        GameService.ReplaceDailyTask(actorTask.task.id,
            (ServiceResponse response) => {
                HUDView.Remove();
                // On success the server's dashboard replaces the stored one, and
                // TASK_DAILY_REPLACE is the name HandleNotification turns into
                // OnReplaceTaskCallBack.
                if (GameUtil.CheckResponse(response) && response.ok) {
                    Result<ActorTaskDashboard> actorTaskDashboardResult = response.message as Result<ActorTaskDashboard>;
                    actorTaskDashboard = actorTaskDashboardResult.result;
                    GameData.actor.Notify("TASK_DAILY_REPLACE");
                }
            }
            );
    }
    /// <summary>
    ///刷新任务
    /// </summary>
    public void RefreshActorTask(Action callBack = null) {
        // A caller's callback replaces DispatchChange. Exactly one of them runs after a successful
        // fetch, and neither runs after a failed one.
        HUDView.Show();
        GameService.ActorTasks(
            (ServiceResponse response) => {
                HUDView.Remove();
                if (GameUtil.CheckResponse(response)) {
                    Result<ActorTaskDashboard> actorTaskDashboardResult = response.message as Result<ActorTaskDashboard>;
                    actorTaskDashboard = actorTaskDashboardResult.result;
                    if (callBack != null) {
                        callBack();
                    }
                    else {
                        DispatchChange();
                    }

                }
            }
            );
    }
}
