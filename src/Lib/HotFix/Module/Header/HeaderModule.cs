/// <summary>
/// Shows HeaderView with the event's data or hides it by type, then passes every event on to
/// Module's HandleEvents.
/// </summary>
public class HeaderModule : Module
{
    public HeaderModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.HeaderModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case ModuleConstants.HeaderModule_show:
                APIGame.viewManager.ShowView<HeaderView>(data);
                break;
            case ModuleConstants.HeaderModule_hide:
                APIGame.viewManager.HideView<HeaderView>();
                break;
        }

        // Called whether or not the event matched a case.
        base.HandleEvents(type, data);
    }
}
