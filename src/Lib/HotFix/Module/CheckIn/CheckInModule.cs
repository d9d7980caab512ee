/// <summary>
/// Routes check-in event names to three views: the prize check-in main page, the normal prize
/// check-in view and the check-in rules. A show event opens its view with the event's data, a hide
/// event hides it by type, and every event then goes on to Module's HandleEvents.
/// </summary>
public class CheckInModule : Module
{
    public CheckInModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.CheckInModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            // CheckInModule_show opens PrizeCheckInMainPageView, not a view named after the
            // module.
            case ModuleConstants.CheckInModule_show:
                APIGame.viewManager.ShowView<PrizeCheckInMainPageView>(data);
                break;
            case ModuleConstants.CheckInModule_hide:
                APIGame.viewManager.HideView<PrizeCheckInMainPageView>();
                break;
            case ModuleConstants.PrizeCheckInNormalModule_show:
                APIGame.viewManager.ShowView<PrizeCheckInNormalView>(data);
                break;
            case ModuleConstants.PrizeCheckInNormalModule_hide:
                APIGame.viewManager.HideView<PrizeCheckInNormalView>();
                break;
            case ModuleConstants.CheckInRuleModule_show:
                APIGame.viewManager.ShowView<CheckInRuleView>(data);
                break;
            case ModuleConstants.CheckInRuleModule_hide:
                APIGame.viewManager.HideView<CheckInRuleView>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
