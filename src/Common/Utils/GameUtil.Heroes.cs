using System;

/// <summary>
/// GameUtil for heroes and adventures: whether an acquired hero is new, the entrust (expedition) dashboard for
/// the watch app, and opening the trial tower.
/// </summary>
public static partial class GameUtil
{
    // The entrust dashboard as the watch app last got it (JSON).
    private static string _watchEntrusts = string.Empty;

    #region Heroes

    /// <summary>
    /// True when the acquisition of amount cards of the mercenary is what made the actor own it: the actor has no
    /// such mercenary yet, or has it at its starting level (DataHelper.MercenaryMinLevel) holding exactly those
    /// cards (called once the server's changes are applied).
    /// </summary>
    public static bool CheckHeroIsNew(int mercenaryId, long amount)
    {
        ActorMercenary actorMercenary = GameData.actor.GetActorMercenary(mercenaryId);
        if (actorMercenary == null)
        {
            return true;
        }
        Mercenary mercenary = DataHelper.GetMercenary(mercenaryId);
        return actorMercenary.level <= DataHelper.MercenaryMinLevel(mercenary) && actorMercenary.amount == amount;
    }

    #endregion

    #region Entrust tasks

    /// <summary>
    /// Called with each new entrust dashboard before GameData keeps it: the watch app's copy follows it.
    /// </summary>
    public static void UpdataEntrustTaskDashboard(ActorEntrustTaskDashboard dashboard)
    {
        _watchEntrusts = dashboard == null ? string.Empty : JSON.Encode(dashboard);
    }

    /// <summary>
    /// Called once GameData holds a new entrust dashboard: the watch app (iOS) is sent it.
    /// </summary>
    public static void EntrustDashboardChange()
    {
#if UNITY_IOS
        NorrorixApple.SendMessage("EntrustDashBoard", _watchEntrusts);
#endif
    }

    /// <summary>
    /// The watch app asks for the entrust tasks: the dashboard is fetched, kept in GameData, and handed back as JSON.
    /// </summary>
    public static void IWatchEntrusts(Action<string> callback)
    {
        GameService.EntrustTaskDashboard(response =>
        {
            if (CheckResponse(response, false))
            {
                Result<ActorEntrustTaskDashboard> result = response.message as Result<ActorEntrustTaskDashboard>;
                GameData.actorEntrustTaskDashboard = result.result;
            }
            callback(_watchEntrusts);
        });
    }

    /// <summary>
    /// The watch app dismisses a failed task: the server gives the slot's next task, which replaces it in the
    /// dashboard; the dashboard goes back as JSON.
    /// </summary>
    public static void IWatchDismissEntrustTask(string slot, Action<string> callback)
    {
        GameService.DismissEntrustTask(slot, response =>
        {
            if (CheckResponse(response, false))
            {
                Result<ActorEntrustTaskVO> result = response.message as Result<ActorEntrustTaskVO>;
                ReplaceEntrustTask(result.result);
            }
            callback(_watchEntrusts);
        });
    }

    /// <summary>
    /// The watch app collects a completed task: the rewards come with the server's changes (applied by
    /// CheckResponse), the slot's next task replaces it; the dashboard goes back as JSON.
    /// </summary>
    public static void IWatchRewardEntrustTask(string slot, Action<string> callback)
    {
        GameService.RewardEntrustTask(slot, response =>
        {
            if (CheckResponse(response, false))
            {
                Result<ActorEntrustTaskVO> result = response.message as Result<ActorEntrustTaskVO>;
                ReplaceEntrustTask(result.result);
            }
            callback(_watchEntrusts);
        });
    }

    private static void ReplaceEntrustTask(ActorEntrustTaskVO task)
    {
        ActorEntrustTaskDashboard dashboard = GameData.actorEntrustTaskDashboard;
        if (dashboard == null || task == null)
        {
            return;
        }
        if (dashboard.tasks == null)
        {
            dashboard.tasks = new IntJsonMap<ActorEntrustTaskVO>();
        }
        dashboard.tasks[task.slot] = task;
        GameData.actorEntrustTaskDashboard = dashboard;
    }

    #endregion

    #region Trial tower

    /// <summary>
    /// Opens the trial tower: a closed function shows where it opens; otherwise the trial dashboard is loaded
    /// (TrialViewModel.Init) and TowerView shown.
    /// </summary>
    public static void OpenTrialTower()
    {
        GameFunction gameFunction = DataHelper.GetGameFunction("trial");
        if (!gameFunction.CheckActive())
        {
            APIGame.viewManager.ShowView<SiteTipView>(new Tuple<GameFunction, bool>(gameFunction, true));
            return;
        }
        APIGame.viewModelManager.trialViewModel.Init(() =>
        {
            APIGame.moduleManager.DispaterEventToModule("TowerModule", "TowerModule_show", null);
        });
    }

    #endregion
}
