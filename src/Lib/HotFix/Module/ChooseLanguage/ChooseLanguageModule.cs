/// <summary>
/// Shows ChooseLanguageView with the event's data or hides it, then passes every event on to
/// Module's HandleEvents.
/// </summary>
public class ChooseLanguageModule : Module
{
    public ChooseLanguageModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.ChooseLanguageModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case ModuleConstants.ChooseLanguageModule_show:
                APIGame.viewManager.ShowView<ChooseLanguageView>(data);
                break;
            // The view is hidden by its type alone; the event's data is not used.
            case ModuleConstants.ChooseLanguageModule_hide:
                APIGame.viewManager.HideView<ChooseLanguageView>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
