/// <summary>
/// Shows FormationView with the event's data or hides it by type, then passes every event on to
/// Module's HandleEvents.
/// </summary>
public class FormationModule : Module
{
    public FormationModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.FormationModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            // Whatever the event carries is handed on unchanged as the view's opening data.
            case ModuleConstants.FormationModule_show:
                APIGame.viewManager.ShowView<FormationView>(data);
                break;
            case ModuleConstants.FormationModule_hide:
                APIGame.viewManager.HideView<FormationView>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
