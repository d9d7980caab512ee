/// <summary>
/// Opens and closes the task screens, the main task list, task rewards and daily tasks, along with
/// the email dress and gift code views, which are also routed through this module. Show events hand
/// their payload to the view unchanged, and hide events ignore it.
/// </summary>
public class TaskModule : Module
{
    public TaskModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.TaskModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            // TaskModule_TaskMain opens TasksMainView, with an s after Task.
            case ModuleConstants.TaskModule_TaskMain_show:
                APIGame.viewManager.ShowView<TasksMainView>(data);
                break;
            case ModuleConstants.TaskModule_TaskMain_hide:
                APIGame.viewManager.HideView<TasksMainView>();
                break;
            case ModuleConstants.TaskModule_TaskReward_show:
                APIGame.viewManager.ShowView<TaskRewardView>(data);
                break;
            case ModuleConstants.TaskModule_TaskReward_hide:
                APIGame.viewManager.HideView<TaskRewardView>();
                break;
            case ModuleConstants.TaskModule_DailyTask_show:
                APIGame.viewManager.ShowView<DailyTaskView>(data);
                break;
            case ModuleConstants.TaskModule_DailyTask_hide:
                APIGame.viewManager.HideView<DailyTaskView>();
                break;
            // Within this switch, EmailDressView and GiftCodeView open only through these
            // TaskModule_ events, and their payload is passed through unchanged.
            case ModuleConstants.TaskModule_EmailDressView_show:
                APIGame.viewManager.ShowView<EmailDressView>(data);
                break;
            case ModuleConstants.TaskModule_EmailDressView_hide:
                APIGame.viewManager.HideView<EmailDressView>();
                break;
            case ModuleConstants.TaskModule_GiftCodeView_show:
                APIGame.viewManager.ShowView<GiftCodeView>(data);
                break;
            case ModuleConstants.TaskModule_GiftCodeView_hide:
                APIGame.viewManager.HideView<GiftCodeView>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
