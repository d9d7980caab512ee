/*
 * Drives the ladder (ranked PvP) screens. It keeps the current ladder dashboard in
 * GameData.initialBean, using the test or the regular slot as LadderUtils.PRETEST selects, and
 * updates it from notifications and server replies. After each update it raises parameterless
 * events, so handlers must read the new state back from this object. A match starts in
 * MatchOrDeduce: an unfinished combatGame is deduced, otherwise the saved formation is sent
 * through SendBasicMatch. A successful match is held in _matchResult until InitLadderCombat uses
 * it or a cancel reply finds it. Formations are stored per actor in PlayerPrefs as JSON, and task
 * refreshes from several callers are merged into one request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 天梯（排位赛）视图模型：天梯仪表盘、阵容、匹配与推演、宝箱、任务、阶位与赛季奖励
/// </summary>
public class LadderActivatedViewModel : PvpViewModel
{
    /// <summary>
    /// 阶位奖励表中一格（每 50 积分一个奖励）的高度
    /// </summary>
    public const float LADDER_GRADE_CELL_AWARD_OFFSET_Y = 100f;

    /// <summary>
    /// 阶位奖励表中一个阶位至少占的格数
    /// </summary>
    public const int LADDER_GRADE_CELL_AWARD_COUNT = 4;

    /// <summary>
    /// The minimum number of faces GetWaitFaces returns. Whole shuffled copies are appended, so the
    /// result can go past this: with 3 faces it holds 9.
    /// </summary>
    private const int WAIT_FACE_COUNT = 8;

    // 天梯的每日任务
    private const int LADDER_DAILY_TASK_FIRST_ID = 3001;
    /// <summary>
    /// Inclusive id range that RefreshLadderTypeTask uses to pick the ladder tasks out of a task
    /// type.
    /// </summary>
    private const int LADDER_DAILY_TASK_LAST_ID = 3020;

    /// <summary>
    /// Key prefixes for the saved formations. GetFormationPrefsKey appends GameData.actorId, so
    /// each actor on the device keeps its own regular and beta formation.
    /// </summary>
    private const string PREFS_KEY_LADDER_FORMATION = "PREFS_KEY_LADDER_FORMATION_";
    private const string PREFS_KEY_LADDER_BETA_FORMATION = "PREFS_KEY_LADDER_BETA_FORMATION_";

    /// <summary>
    /// Every event is raised through Invoke with no arguments, and a null event is skipped.
    /// </summary>
    public event Action SeasonChanged;
    public event Action DashBoardChanged;
    public event Action CombatEnd;
    public event Action OnMercenaryLevelUpChanged;
    public event Action OnSeaonChestOpend;
    public event Action OnLadderTaskPickChange;
    public event Action OnMembershipChange;

    // 匹配成功、等待进入战斗的对局
    private PvpLadderMatchResult _matchResult;
    /// <summary>
    /// Set on the first OpenFormationView so that OnCombatFormFinish is registered with the event
    /// manager only once, however often the view opens.
    /// </summary>
    private bool _formFinishRegistered;
    /// <summary>
    /// True while a task request is in flight. Later CheckActorTaskDashboard calls only queue their
    /// callbacks in _taskRefreshCallbacks.
    /// </summary>
    private bool _refreshingTasks;
    private readonly List<Action> _taskRefreshCallbacks = new List<Action>();

    /// <summary>
    /// Notifications this view model subscribes to. HandleNotification passes every notice to the
    /// base class first.
    /// </summary>
    public override string[] InterestedNotifications()
    {
        return new string[]
        {
            ActorPvpLadderDashboard.LADDER_DASHBOARD_CHANGED,
            ActorPvpLadderDashboard.LADDER_COMBAT_REPORT_CLOSED,
            MD5DataBean.LADDER_COMBAT_CONTINUE,
            MD5DataBean.LADDER_COMBAT_DEDUCE,
            Actor.ACTOR_MERCENARY_LEVEL_CHANGED,
            Actor.TASK_PICK_CHANGE,
            Actor.MEMBERSHIP_CHANGED
        };
    }

    /// <summary>
    /// The base class handles shared PvP notices before the ladder-specific cases below.
    /// </summary>
    public override void HandleNotification(Notice notice)
    {
        base.HandleNotification(notice);
        switch (notice.Name)
        {
            case ActorPvpLadderDashboard.LADDER_DASHBOARD_CHANGED:
                // The body is cast with as, so a body of another type becomes null and is ignored
                // by UpdateDashboard, but DashBoardChanged is still raised.
                UpdateDashboard(notice.Body as ActorPvpLadderDashboard);
                Invoke(DashBoardChanged);
                break;
            case ActorPvpLadderDashboard.LADDER_COMBAT_REPORT_CLOSED:
                OnCombatReportClosed(notice.Body as PvpLadderCombatFinishResult);
                break;
            case MD5DataBean.LADDER_COMBAT_CONTINUE:
                // Resumes deducing the combat still stored on the dashboard, if any. With no
                // dashboard or no combatGame, nothing happens.
                ActorPvpLadderDashboard current = dashboard;
                if (current != null && current.combatGame != null)
                {
                    DeduceCombat(current.combatGame);
                }
                break;
            case MD5DataBean.LADDER_COMBAT_DEDUCE:
                // Deduce results are passed to the base handler tagged with the basic ladder
                // combat type.
                HandleDeduceResult(CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC, notice.Body as CombatPvPDeduceVO);
                break;
            case Actor.ACTOR_MERCENARY_LEVEL_CHANGED:
                Invoke(OnMercenaryLevelUpChanged);
                break;
            case Actor.TASK_PICK_CHANGE:
                Invoke(OnLadderTaskPickChange);
                break;
            case Actor.MEMBERSHIP_CHANGED:
                Invoke(OnMembershipChange);
                break;
        }
    }

    #region 仪表盘

    /// <summary>
    /// 当前的天梯仪表盘（测试赛时为测试赛的仪表盘）
    /// </summary>
    private ActorPvpLadderDashboard dashboard
    {
        // Returns null until the initial data has arrived.
        get
        {
            if (GameData.initialBean == null)
            {
                return null;
            }
            return LadderUtils.PRETEST ? GameData.initialBean.pvpTestDashboard : GameData.initialBean.pvpDashboard;
        }
        // Writes without checking initialBean, so callers must check it is not null first, as
        // UpdateDashboard does.
        set
        {
            if (LadderUtils.PRETEST)
            {
                GameData.initialBean.pvpTestDashboard = value;
            }
            else
            {
                GameData.initialBean.pvpDashboard = value;
            }
        }
    }

    /// <summary>
    /// Replaces the whole dashboard and updates the global season id. SeasonChanged fires only when
    /// the old and new dashboards both have seasons with different ids. Example: season 5 to 6
    /// fires it, but a first load (old is null) does not. A null dashboard, or no initial data yet,
    /// leaves everything unchanged.
    /// </summary>
    private void UpdateDashboard(ActorPvpLadderDashboard newDashboard)
    {
        if (newDashboard == null || GameData.initialBean == null)
        {
            return;
        }
        // The old dashboard is read before the setter overwrites it, so the season ids can be
        // compared.
        ActorPvpLadderDashboard old = dashboard;
        dashboard = newDashboard;
        if (newDashboard.currentSeason != null)
        {
            LadderUtils.SEASON_ID = newDashboard.currentSeason.id;
        }
        bool seasonChanged = old != null && old.currentSeason != null && newDashboard.currentSeason != null
            && old.currentSeason.id != newDashboard.currentSeason.id;
        if (seasonChanged)
        {
            Invoke(SeasonChanged);
        }
    }

    /// <summary>
    /// Null while no dashboard is loaded.
    /// </summary>
    public LadderVo GetLadderVo()
    {
        ActorPvpLadderDashboard current = dashboard;
        return current == null ? null : LadderVo.Initialize(current);
    }

    /// <summary>
    /// 0 while no dashboard is loaded. GetGradeVos uses this value.
    /// </summary>
    public double GetLadderScore()
    {
        ActorPvpLadderDashboard current = dashboard;
        return current == null ? 0 : current.score;
    }

    /// <summary>
    /// 向服务器请求天梯仪表盘，更新后通知 DashBoardChanged
    /// </summary>
    public void SendPvpLadderDashboardRequest()
    {
        // Errors are checked without being shown. DashBoardChanged fires only on success, even
        // when the reply carries a null dashboard that UpdateDashboard ignores.
        GameService.PvpLadderDashboard(response =>
        {
            if (GameUtil.CheckResponse(response, false))
            {
                var result = response.message as Result<ActorPvpLadderDashboard>;
                UpdateDashboard(result.result);
                Invoke(DashBoardChanged);
            }
        });
    }

    /// <summary>
    /// 向服务器请求天梯仪表盘，更新后回调
    /// </summary>
    public void RefreshLadderDashboard(bool showLoading, Action callback)
    {
        // The loading HUD is removed before the reply is checked, so it is cleared on failure too.
        // Errors are shown only when showLoading is true, and the callback runs only on success.
        if (showLoading)
        {
            HUDView.Show();
        }
        GameService.PvpLadderDashboard(response =>
        {
            if (showLoading)
            {
                HUDView.Remove();
            }
            if (GameUtil.CheckResponse(response, showLoading))
            {
                var result = response.message as Result<ActorPvpLadderDashboard>;
                UpdateDashboard(result.result);
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    /// <summary>
    /// Uses the dashboard carried by the finish result when present, otherwise fetches one quietly.
    /// CombatEnd is raised after either path, but not if that fetch fails.
    /// </summary>
    private void OnCombatReportClosed(PvpLadderCombatFinishResult finishResult)
    {
        if (finishResult != null && finishResult.dashboard != null)
        {
            UpdateDashboard(finishResult.dashboard);
            Invoke(CombatEnd);
        }
        else
        {
            RefreshLadderDashboard(false, () => Invoke(CombatEnd));
        }
    }

    #endregion

    #region 新手教学（测试模式）

    /// <summary>
    /// -1 when no dashboard is loaded, the same value IsTrailMode treats as not being in the
    /// tutorial.
    /// </summary>
    public int GetTurorialStep()
    {
        ActorPvpLadderDashboard current = dashboard;
        return current == null ? -1 : current.tutorialStep;
    }

    public int GetTurorialSum()
    {
        // Number of tutorial entries in the configuration.
        return DataHelper.GetLadderToturials().Count;
    }

    /// <summary>
    /// 是否在天梯新手教学中
    /// </summary>
    public bool IsTrailMode()
    {
        // A tutorialStep of -1 means the actor is not in the tutorial.
        ActorPvpLadderDashboard current = dashboard;
        return current != null && current.tutorialStep != -1;
    }

    /// <summary>
    /// 是否在新手教学的最后一步
    /// </summary>
    public bool IsTrailFinallyStep()
    {
        // The last step is any step at or beyond the largest sn in the tutorial table. Example:
        // with sn 1 to 3, step 3 returns true. An empty table returns false.
        if (!IsTrailMode())
        {
            return false;
        }
        List<LadderToturial> toturials = DataHelper.GetLadderToturials();
        return toturials.Count > 0 && GetTurorialStep() >= toturials.Max(x => x.sn);
    }

    #endregion

    #region 阶位

    public LadderGrade GetGrade(int grade)
    {
        return DataHelper.GetLadderGrade(grade);
    }

    public LadderGrade GetMaxLadderGrade()
    {
        return DataHelper.GetMaxLadderGrade();
    }

    /// <summary>
    /// Grades in ascending order, each built with the actor's current score so the VO can compare
    /// against it.
    /// </summary>
    public List<GradeVO> GetGradeVos()
    {
        double score = GetLadderScore();
        return DataHelper.GetLadderGrades().Values
            .OrderBy(x => x.grade)
            .Select(x => GradeVO.Initialize(x, score))
            .ToList();
    }

    #endregion

    #region 奖励规则

    /// <summary>
    /// 赛季排名宝箱
    /// </summary>
    public List<RankingAwardVO> GetSeasonChests()
    {
        // Season ranking chests sorted by ranking, best rank first.
        return DataHelper.GetLadderSeasonChests().Values
            .OrderBy(x => x.ranking)
            .Select(x => RankingAwardVO.Initialize(x))
            .ToList();
    }

    /// <summary>
    /// 赛季阶位宝箱
    /// </summary>
    public List<RankingAwardVO> GetSeasonGradeChests()
    {
        // Season grade chests sorted by ascending grade.
        return DataHelper.GetLadderSeasonGradeChests().Values
            .OrderBy(x => x.grade)
            .Select(x => RankingAwardVO.Initialize(x))
            .ToList();
    }

    /// <summary>
    /// 每周（积分）宝箱
    /// </summary>
    public List<RankingAwardVO> GetWeeklyChests()
    {
        // Weekly chests sorted by the score needed, with that score also passed as the display
        // text.
        return DataHelper.GetLadderWeeklyChests().Values
            .OrderBy(x => x.score)
            .Select(x => RankingAwardVO.Initialize(x, x.score.ToString()))
            .ToList();
    }

    /// <summary>
    /// 当前阶位的每日宝箱的预定内容
    /// </summary>
    public ActorPredefinedChestVO GetActorPredefinedChestVo()
    {
        // Null when there is no dashboard or no predefined chests.
        ActorPvpLadderDashboard current = dashboard;
        if (current == null || current.dailyPredefinedChests == null)
        {
            return null;
        }
        ActorPredefinedChestVO chestVo;
        // The key is the grade derived from the current score, as a string. TryGetValue leaves
        // chestVo null when that grade has no entry.
        current.dailyPredefinedChests.TryGetValue(GameUtil.GetActorGrade(current.score).ToString(), out chestVo);
        return chestVo;
    }

    public void OpenLadderRankList()
    {
        APIGame.viewModelManager.rankListViewModel.OpenRankList();
    }

    #endregion

    #region 宝箱

    /// <summary>
    /// 打开每日宝箱
    /// </summary>
    public void SendOpenDailyChestRequest(string chestAnimationName, Action callback)
    {
        // The chest VO is built from the actor's mercenaries before the request, then filled in by
        // ShowOpenedChest.
        ChestVO chestVo = ChestVO.Initialize(GameData.actor.mercenaries);
        HUDView.Show();
        // On failure only the HUD is removed, and the callback is never run.
        GameService.PostResult<ActorChest>("openDailyChest", response =>
        {
            HUDView.Remove();
            if (!GameUtil.CheckResponse(response))
            {
                return;
            }
            var result = response.message as Result<ActorChest>;
            ShowOpenedChest(chestVo, chestAnimationName, result.result);
            // 下一个每日宝箱的进度和时间由服务器给出
            RefreshLadderDashboard(false, callback);
        });
    }

    /// <summary>
    /// 打开赛季宝箱
    /// </summary>
    public void SendOpenSeasonChestRequest(Action callback)
    {
        // Same pattern as the daily chest, but the dashboard is patched from the reply instead of
        // fetched again.
        ChestVO chestVo = ChestVO.Initialize(GameData.actor.mercenaries);
        HUDView.Show();
        GameService.PostResult<OpenPvpLadderSeasonChestResult>("openSeasonChest", response =>
        {
            HUDView.Remove();
            if (!GameUtil.CheckResponse(response))
            {
                return;
            }
            var result = (response.message as Result<OpenPvpLadderSeasonChestResult>).result;
            ActorPvpLadderDashboard current = dashboard;
            if (current != null)
            {
                // Clearing the code marks the season chest as opened locally, and season, score
                // and ranking are copied from the reply. The season is kept when the reply omits
                // it.
                current.seasonChestCode = null;
                if (result.season != null)
                {
                    current.actorSeason = result.season;
                }
                current.score = result.score;
                current.ranking = result.ranking;
            }
            ShowOpenedChest(chestVo, null, result.chest);
            if (callback != null)
            {
                callback();
            }
            // Raised after the callback, so listeners see the patched dashboard.
            Invoke(OnSeaonChestOpend);
        });
    }

    /// <summary>
    /// 打开小组宝箱
    /// </summary>
    public void OpenPvpLadderGroupChest(Action callback)
    {
        // Clears groupChestCode locally on success and raises the same season-chest event as
        // SendOpenSeasonChestRequest.
        ChestVO chestVo = ChestVO.Initialize(GameData.actor.mercenaries);
        HUDView.Show();
        GameService.PostResult<ActorChest>("openPvpLadderGroupChest", response =>
        {
            HUDView.Remove();
            if (!GameUtil.CheckResponse(response))
            {
                return;
            }
            var result = response.message as Result<ActorChest>;
            ActorPvpLadderDashboard current = dashboard;
            if (current != null)
            {
                current.groupChestCode = null;
            }
            ShowOpenedChest(chestVo, null, result.result);
            if (callback != null)
            {
                callback();
            }
            Invoke(OnSeaonChestOpend);
        });
    }

    /// <summary>
    /// Nothing is shown for a null chest. An animation name from the caller is preferred, otherwise
    /// the chest resource's animation is used, before the VO goes to the open-chest module.
    /// </summary>
    private void ShowOpenedChest(ChestVO chestVo, string animationName, ActorChest actorChest)
    {
        if (actorChest == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(animationName) && actorChest.chest != null && actorChest.chest.resource != null)
        {
            animationName = actorChest.chest.resource.animation;
        }
        chestVo.Update(animationName, actorChest);
        APIGame.moduleManager.DispaterEventToModule(ModuleConstants.OpenChestModule, ModuleConstants.OpenChestModule_show, chestVo);
    }

    #endregion

    #region 战斗历史

    /// <summary>
    /// On success the history view always receives a list, empty when the server returns none.
    /// </summary>
    public void SendLoadCombatHistoryRequest()
    {
        HUDView.Show();
        GameService.PostResult<List<PvpLadderCombat>>("loadCombatHistory", response =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                var result = response.message as Result<List<PvpLadderCombat>>;
                List<PvpLadderCombat> combats = result.result ?? new List<PvpLadderCombat>();
                APIGame.moduleManager.DispaterEventToModule(ModuleConstants.LadderModule, ModuleConstants.LadderModule_ladderCombatHistoryView_show, combats);
            }
        });
    }

    #endregion

    #region 任务

    /// <summary>
    /// 向服务器请求任务后回调（同时进行的请求只发一次）
    /// </summary>
    public void CheckActorTaskDashboard(Action callback)
    {
        // The callback is queued even while a request is already in flight, so a second caller is
        // served by the first reply.
        if (callback != null)
        {
            _taskRefreshCallbacks.Add(callback);
        }
        if (_refreshingTasks)
        {
            return;
        }
        // Set before the request, so calls made while it is pending only add callbacks.
        _refreshingTasks = true;
        GameService.ActorTasks(response =>
        {
            // Cleared before the callbacks run, so a callback can start a new refresh.
            _refreshingTasks = false;
            if (GameUtil.CheckResponse(response, false))
            {
                var result = response.message as Result<ActorTaskDashboard>;
                if (result.result != null)
                {
                    GameData.actor.tasks = result.result.tasks;
                    GameData.actor.allTaskStatus = result.result.allTaskStatus;
                }
            }
            // Copied and cleared before running, so callbacks added during this run wait for the
            // next reply. Callbacks also run on failure, then with the tasks already held.
            List<Action> callbacks = new List<Action>(_taskRefreshCallbacks);
            _taskRefreshCallbacks.Clear();
            callbacks.ForEach(x => x());
        });
    }

    /// <summary>
    /// 是否有可以领取的天梯积分奖励
    /// </summary>
    public bool IsCanGetScoreAward()
    {
        // True when any ladder-score task is completed, i.e. has an award waiting to be claimed.
        IntJsonMap<ActorTask> scoreTasks = GetActorTasks(GameConstant.TASK_TYPE_LADDER_SCORE);
        return scoreTasks != null && scoreTasks.Values.Any(x => x.status == GameConstant.TASK_STATUS_COMPLETED);
    }

    /// <summary>
    /// 这个类型的任务中当前的天梯任务（没有时为 null）
    /// </summary>
    public void RefreshLadderTypeTask(int taskType, Action<ActorTask> callback)
    {
        // Picks the lowest-id task in the 3001–3020 range whose status is accepted or completed,
        // or null when none matches. The callback is called directly, so it must not be null.
        CheckActorTaskDashboard(() =>
        {
            IntJsonMap<ActorTask> tasks = GetActorTasks(taskType);
            ActorTask ladderTask = tasks == null ? null : tasks.Values
                .Where(x => x.task != null && x.task.id >= LADDER_DAILY_TASK_FIRST_ID && x.task.id <= LADDER_DAILY_TASK_LAST_ID)
                .Where(x => x.status == GameConstant.TASK_STATUS_ACCEPT || x.status == GameConstant.TASK_STATUS_COMPLETED)
                .OrderBy(x => x.task.id)
                .FirstOrDefault();
            callback(ladderTask);
        });
    }

    /// <summary>
    /// 天梯胜场奖励次数的任务（没有时为 null）
    /// </summary>
    public void RefreshLadderTypeTaskNum(int taskId, Action<ActorTask> callback)
    {
        CheckActorTaskDashboard(() =>
        {
            // Null when the task id is not in the configuration, otherwise the actor's own record
            // for it.
            callback(DataHelper.GetTask(taskId) == null ? null : GameData.actor.GetActorTask(taskId));
        });
    }

    /// <summary>
    /// 新手教学完成后，可以领取的首次天梯奖励
    /// </summary>
    public void RefreshLadderTrialTask(Action<List<Award>, ActorTask> callback)
    {
        // The callback runs only when the first-entry special task is completed and has its task
        // definition. Otherwise it is never called.
        CheckActorTaskDashboard(() =>
        {
            IntJsonMap<ActorTask> tasks = GetActorTasks(GameConstant.TASK_TYPE_SPECIAL);
            ActorTask trialTask;
            if (tasks != null && tasks.TryGetValue(GameConstant.TASK_ID_PVP_FIRST_IN, out trialTask)
                && trialTask.status == GameConstant.TASK_STATUS_COMPLETED && trialTask.task != null && trialTask.task.task != null)
            {
                callback(trialTask.task.task.awards.ToList(), trialTask);
            }
        });
    }

    /// <summary>
    /// Null when there is no actor, no task map, or no entry for this type.
    /// </summary>
    private IntJsonMap<ActorTask> GetActorTasks(int taskType)
    {
        IntJsonMap<ActorTask> tasks = null;
        if (GameData.actor != null && GameData.actor.tasks != null)
        {
            GameData.actor.tasks.TryGetValue(taskType, out tasks);
        }
        return tasks;
    }

    #endregion

    #region 阵容

    /// <summary>
    /// 天梯阵容的英雄
    /// </summary>
    public List<HeroCardVO> GetFormationData()
    {
        // Always reads the regular formation, whatever PRETEST is set to.
        return LoadFormation(false).Select(x => x.unit).ToList();
    }

    /// <summary>
    /// 测试赛阵容的英雄
    /// </summary>
    public List<HeroCardVO> GetBetaFormationData()
    {
        return LoadFormation(true).Select(x => x.unit).ToList();
    }

    /// <summary>
    /// 打开天梯阵容界面
    /// </summary>
    public void OpenFormationView(FormationVO.ButtonType buttonType)
    {
        // Registers the formation-finish handler only on the first call.
        if (!_formFinishRegistered)
        {
            _formFinishRegistered = true;
            APIGame.eventManager.Register(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
        }
        // Each opening gets a new VO built from the saved formation for the current mode.
        APIGame.moduleManager.DispaterEventToModule(ModuleConstants.FormationModule, ModuleConstants.FormationModule_show, CreateFormationVo(buttonType));
    }

    /// <summary>
    /// Saves only formations for the basic ladder combat type; finish events from other combat
    /// types are ignored.
    /// </summary>
    private void OnCombatFormFinish(object data)
    {
        FormationVO formation = data as FormationVO;
        if (formation != null && formation.combatType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC)
        {
            SaveFormation(formation);
        }
    }

    /// <summary>
    /// Attack formation for the current site and mode, filled from the formation saved under the
    /// current PRETEST key.
    /// </summary>
    private FormationVO CreateFormationVo(FormationVO.ButtonType buttonType)
    {
        FormationVO formation = new FormationVO();
        formation.combatType = CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC;
        formation.siteId = GetSiteId();
        formation.formationType = FormationVO.FormType.Attack;
        formation.buttonType = buttonType;
        formation.attackForm = LoadFormation(LadderUtils.PRETEST);
        return formation;
    }

    /// <summary>
    /// 0 without a dashboard. During the tutorial it is the current step's site if that step is
    /// configured, otherwise the dashboard's site.
    /// </summary>
    private int GetSiteId()
    {
        ActorPvpLadderDashboard current = dashboard;
        if (current == null)
        {
            return 0;
        }
        if (IsTrailMode())
        {
            LadderToturial toturial = DataHelper.GetLadderToturial(current.tutorialStep);
            if (toturial != null)
            {
                return toturial.siteId;
            }
        }
        return current.siteId;
    }

    private static string GetFormationPrefsKey(bool beta)
    {
        // Example: actor 42 in regular mode gets the key PREFS_KEY_LADDER_FORMATION_42.
        return (beta ? PREFS_KEY_LADDER_BETA_FORMATION : PREFS_KEY_LADDER_FORMATION) + GameData.actorId;
    }

    /// <summary>
    /// A null attackForm saves nothing. The key follows the current PRETEST mode, and
    /// PlayerPrefs.Save writes the value to disk at once.
    /// </summary>
    private void SaveFormation(FormationVO formation)
    {
        if (formation.attackForm == null)
        {
            return;
        }
        CombatForm form = CombatForm.TransformFromFormationVO(formation.attackForm);
        PlayerPrefs.SetString(GetFormationPrefsKey(LadderUtils.PRETEST), JSON.Encode(form));
        PlayerPrefs.Save();
    }

    // 保存的阵容：正式赛是自己的英雄，测试赛是配置中的英雄
    private List<FormationUnit> LoadFormation(bool beta)
    {
        // Returns an empty list when nothing is saved or the JSON decodes to no form.
        List<FormationUnit> units = new List<FormationUnit>();
        string saved = PlayerPrefs.GetString(GetFormationPrefsKey(beta), string.Empty);
        if (string.IsNullOrEmpty(saved))
        {
            return units;
        }
        CombatForm form = JSON.Decode<CombatForm>(saved);
        if (form == null || form.form == null)
        {
            return units;
        }
        foreach (CombatFormUnit unit in form.form)
        {
            // Units whose mercenary can no longer be found are dropped silently. In beta this
            // means missing from the configuration; otherwise it means the actor does not own it.
            // The loaded formation can therefore be smaller than the saved one.
            if (beta)
            {
                Mercenary mercenary = DataHelper.GetMercenary(unit.mercenaryId);
                if (mercenary != null)
                {
                    units.Add(FormationUnit.InitializeBeta(mercenary, unit.x, unit.y));
                }
            }
            else
            {
                ActorMercenary actorMercenary = GameData.actor.GetActorMercenary(unit.mercenaryId);
                if (actorMercenary != null)
                {
                    units.Add(FormationUnit.Initialize(actorMercenary, unit.x, unit.y));
                }
            }
        }
        return units;
    }

    #endregion

    #region 匹配与战斗

    /// <summary>
    /// 有未结束的战斗时推演它，否则用保存的阵容开始匹配（没有阵容时先打开阵容界面）
    /// </summary>
    public void MatchOrDeduce()
    {
        // An unfinished combat takes priority over starting a new match.
        ActorPvpLadderDashboard current = dashboard;
        if (current != null && current.combatGame != null)
        {
            DeduceCombat(current.combatGame);
            return;
        }
        FormationVO formation = CreateFormationVo(FormationVO.ButtonType.Start);
        // With no saved units, the formation view opens in Save mode instead of matching.
        if (formation.attackForm.Count == 0)
        {
            OpenFormationView(FormationVO.ButtonType.Save);
            return;
        }
        // The wait view is shown before the request, so it is on screen while matching.
        APIGame.moduleManager.DispaterEventToModule(ModuleConstants.LadderModule, ModuleConstants.LadderModule_LadderWaitView_show, null);
        SendBasicMatch(formation);
    }

    /// <summary>
    /// 用这个阵容开始匹配，结果通过 BasicMatchCompleted 通知（成功时带对手的头像）
    /// </summary>
    public void SendBasicMatch(FormationVO formation)
    {
        // Clears any earlier match so that a cancel reply arriving during this request does not
        // see a stale result.
        _matchResult = null;
        SaveFormation(formation);
        // A null attack form is sent as an empty one.
        CombatForm form = CombatForm.TransformFromFormationVO(formation.attackForm ?? new List<FormationUnit>());
        GameService.PostResult<PvpLadderMatchResult>("basicMatch", response =>
        {
            // Every failure path reports false with face 0 through InvokeBasicMatch.
            if (!GameUtil.CheckResponse(response))
            {
                InvokeBasicMatch(false, 0);
                return;
            }
            PvpLadderMatchResult result = (response.message as Result<PvpLadderMatchResult>).result;
            PvpMatchResultVO match = result == null ? null : result.match;
            if (match != null && match.code == PvpErrorCode.OK)
            {
                _matchResult = result;
                // The rival is the attacker when one exists whose id differs from this actor's,
                // otherwise the defender. Example: actor 7 as attacker gives the defender. A null
                // rival gives face 0.
                RaceActor rival = match.attacker != null && match.attacker.id.CheckLong() != GameData.actorId ? match.attacker : match.defender;
                InvokeBasicMatch(true, rival == null ? 0 : rival.face);
                return;
            }
            InvokeBasicMatch(false, 0);
            // If the server says a combat is already running, it is deduced; otherwise the match
            // error is shown for 2 seconds.
            if (result != null && result.combatGame != null)
            {
                // 已经在战斗中：推演这场战斗
                DeduceCombat(result.combatGame);
            }
            else if (match != null)
            {
                Toast.Show(match.GetErrorMessage(), 2f);
            }
        }, "siteId", formation.siteId, "form", form);
    }

    /// <summary>
    /// 取消匹配
    /// </summary>
    public void CancelPvpEventMatch()
    {
        // Failures are dropped silently and nothing is reported.
        GameService.PostResult<CancelPVPMatch>("cancelPvpLadderMatch", response =>
        {
            if (!GameUtil.CheckResponse(response))
            {
                return;
            }
            // A stored match means matching already succeeded, so the cancel reply is ignored and
            // InitLadderCombat can still start the combat.
            if (_matchResult != null)
            {
                // 已经匹配成功，进入战斗
                return;
            }
            CancelPVPMatch cancel = (response.message as Result<CancelPVPMatch>).result;
            InvokeBasicMatch(false, 0);
            // Only an IN_COMBAT answer that carries a game starts a deduction.
            if (cancel != null && cancel.code == PvpErrorCode.IN_COMBAT && cancel.combatGame != null)
            {
                DeduceCombat(cancel.combatGame);
            }
        });
    }

    /// <summary>
    /// 匹配等待界面的动画结束后，进入匹配到的战斗
    /// </summary>
    public void InitLadderCombat()
    {
        // The match is used once and cleared before InitCombat, so a second call does nothing.
        if (_matchResult == null)
        {
            return;
        }
        PvpLadderMatchResult matchResult = _matchResult;
        _matchResult = null;
        InitCombat(matchResult.match, matchResult.combatGame);
    }

    /// <summary>
    /// 匹配等待界面上轮流显示的头像
    /// </summary>
    public List<FaceVO> GetWaitFaces()
    {
        // Prefers initial-data faces that have a resource, narrowed to those with showOnQueue set
        // to 1 when any exist. Otherwise it falls back to configured faces copied into new
        // FaceVOs, and returns an empty list when there are none.
        List<FaceVO> faces = new List<FaceVO>();
        if (GameData.initialBean != null && GameData.initialBean.faces != null)
        {
            faces = GameData.initialBean.faces.Values.Where(x => x.resource != null).ToList();
            List<FaceVO> queueFaces = faces.FindAll(x => x.showOnQueue == 1);
            if (queueFaces.Count > 0)
            {
                faces = queueFaces;
            }
        }
        if (faces.Count == 0)
        {
            faces = DataHelper.GetFaces().Values
                .Where(x => x.resource != null)
                .Select(x => new FaceVO { id = x.id, name = x.name, type = x.type, resource = x.resource })
                .ToList();
        }
        List<FaceVO> result = new List<FaceVO>();
        if (faces.Count == 0)
        {
            return result;
        }
        // Whole lists are appended in a fresh random order until at least WAIT_FACE_COUNT faces
        // are collected.
        System.Random random = new System.Random();
        while (result.Count < WAIT_FACE_COUNT)
        {
            result.AddRange(faces.OrderBy(x => random.Next()));
        }
        return result;
    }

    /// <summary>
    /// 推演得知战斗已经结束：结束这场战斗并显示战报
    /// </summary>
    protected override void SendFinishMatch(CombatPvPDeduceVO combatPvPDeduceVo)
    {
        // The base class runs first, then the ladder finish is posted for this game id.
        base.SendFinishMatch(combatPvPDeduceVo);
        GameService.PostResult<PvpLadderCombatFinishResult>("finishPvpLadderMatch", response =>
        {
            if (!GameUtil.CheckResponse(response))
            {
                return;
            }
            PvpLadderCombatFinishResult finishResult = (response.message as Result<PvpLadderCombatFinishResult>).result;
            if (finishResult == null)
            {
                return;
            }
            // Without a returned dashboard, the local combatGame is cleared so MatchOrDeduce does
            // not try to deduce the finished game again.
            if (finishResult.dashboard != null)
            {
                UpdateDashboard(finishResult.dashboard);
            }
            else if (dashboard != null)
            {
                dashboard.combatGame = null;
            }
            // The game id is recorded before the report view is shown.
            LadderUtils.GAME_ID = Utils.CheckLong(combatPvPDeduceVo.gameId);
            APIGame.moduleManager.DispaterEventToModule(ModuleConstants.CombatModule, ModuleConstants.CombatModule_ArenaReport_show, finishResult);
        }, "gameId", combatPvPDeduceVo.gameId);
    }

    #endregion

    /// <summary>
    /// Raises an event only when it has subscribers.
    /// </summary>
    private static void Invoke(Action action)
    {
        if (action != null)
        {
            action();
        }
    }
}
