/// <summary>
/// Controls the story views and, in the same switch, the expedition views: story, story site with
/// its rule and info panels, raid finished, chapter award, and the expedition map, formation and
/// reward. Show events pass the payload straight to the view, while hide events close it and
/// disregard data. An event that matches no case changes nothing, and all events continue to
/// Module.HandleEvents, which is empty.
/// </summary>
public class StoryModule : Module
{
    public StoryModule()
    { }

    public override string[] InterestEvents()
    {
        // Because expedition events are handled here, they must appear in StoryModule_events for
        // ModuleManager to accept them without a warning.
        return ModuleConstants.StoryModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case ModuleConstants.StoryModule_show:
                APIGame.viewManager.ShowView<StoryView>(data);
                break;
            case ModuleConstants.StoryModule_hide:
                APIGame.viewManager.HideView<StoryView>();
                break;
            case ModuleConstants.StorySiteModule_show:
                APIGame.viewManager.ShowView<StorySiteView>(data);
                break;
            case ModuleConstants.StorySiteModule_hide:
                APIGame.viewManager.HideView<StorySiteView>();
                break;
            // RaidFinishedView belongs to this module although its constant has no Story prefix.
            case ModuleConstants.RaidFinishedModule_show:
                APIGame.viewManager.ShowView<RaidFinishedView>(data);
                break;
            case ModuleConstants.RaidFinishedModule_hide:
                APIGame.viewManager.HideView<RaidFinishedView>();
                break;
            case ModuleConstants.StorySiteRuleModule_show:
                APIGame.viewManager.ShowView<StorySiteRuleView>(data);
                break;
            case ModuleConstants.StorySiteRuleModule_hide:
                APIGame.viewManager.HideView<StorySiteRuleView>();
                break;
            case ModuleConstants.StorySiteInfoModule_show:
                APIGame.viewManager.ShowView<StorySiteInfoView>(data);
                break;
            case ModuleConstants.StorySiteInfoModule_hide:
                APIGame.viewManager.HideView<StorySiteInfoView>();
                break;
            // StoryChapterAwardView receives the payload as is; when several values were sent, it
            // gets an object[].
            case ModuleConstants.StoryChapterAward_show:
                APIGame.viewManager.ShowView<StoryChapterAwardView>(data);
                break;
            case ModuleConstants.StoryChapterAward_hide:
                APIGame.viewManager.HideView<StoryChapterAwardView>();
                break;
            // Expedition_show opens ExpeditionsView, with an s, while the formation and reward
            // views follow their constant names.
            case ModuleConstants.Expedition_show:
                APIGame.viewManager.ShowView<ExpeditionsView>(data);
                break;
            case ModuleConstants.Expedition_hide:
                APIGame.viewManager.HideView<ExpeditionsView>();
                break;
            case ModuleConstants.ExpeditionFormation_show:
                APIGame.viewManager.ShowView<ExpeditionFormationView>(data);
                break;
            case ModuleConstants.ExpeditionFormation_hide:
                APIGame.viewManager.HideView<ExpeditionFormationView>();
                break;
            case ModuleConstants.ExpeditionReward_show:
                APIGame.viewManager.ShowView<ExpeditionRewardView>(data);
                break;
            case ModuleConstants.ExpeditionReward_hide:
                APIGame.viewManager.HideView<ExpeditionRewardView>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
