/// <summary>
/// Opens ChangeNameView with the event's data on ChangeNameModule_show, then passes every event on
/// to Module's HandleEvents.
/// </summary>
public class ChangeNameModule : Module
{
    public ChangeNameModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.ChangeNameModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            // Only a show event is handled in this switch; nothing here hides the view.
            case ModuleConstants.ChangeNameModule_show:
                APIGame.viewManager.ShowView<ChangeNameView>(data);
                break;
        }

        base.HandleEvents(type, data);
    }
}
