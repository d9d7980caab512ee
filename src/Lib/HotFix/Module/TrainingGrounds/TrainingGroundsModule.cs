/// <summary>
/// Controls four training grounds views, the main one, the hero quest, the advance and the select
/// view, each through a show and a hide event; show events forward the payload as received and hide
/// events ignore it.
/// </summary>
public class TrainingGroundsModule : Module
{
    public TrainingGroundsModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.TrainingGroundsModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case ModuleConstants.TrainingGroundsModule_show:
                APIGame.viewManager.ShowView<TrainingGroundsView>(data);
                break;
            case ModuleConstants.TrainingGroundsModule_hide:
                APIGame.viewManager.HideView<TrainingGroundsView>();
                break;
            // The TrainingGroundsHeroQuest constants lack the Module part that the other three
            // pairs carry, but they are handled here all the same.
            case ModuleConstants.TrainingGroundsHeroQuest_show:
                APIGame.viewManager.ShowView<TrainingGroundsHeroQuestView>(data);
                break;
            case ModuleConstants.TrainingGroundsHeroQuest_hide:
                APIGame.viewManager.HideView<TrainingGroundsHeroQuestView>();
                break;
            case ModuleConstants.TrainingGroundsModule_advance_show:
                APIGame.viewManager.ShowView<TrainingGroundsAdvanceView>(data);
                break;
            case ModuleConstants.TrainingGroundsModule_advance_hide:
                APIGame.viewManager.HideView<TrainingGroundsAdvanceView>();
                break;
            case ModuleConstants.TrainingGroundsModule_select_show:
                APIGame.viewManager.ShowView<TrainingGroundsSelectView>(data);
                break;
            case ModuleConstants.TrainingGroundsModule_select_hide:
                APIGame.viewManager.HideView<TrainingGroundsSelectView>();
                break;
        }

        // This runs for every event after the switch; Module.HandleEvents does nothing.
        base.HandleEvents(type, data);
    }
}
