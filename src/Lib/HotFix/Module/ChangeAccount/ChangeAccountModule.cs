/// <summary>
/// Opens ChangeAccountView with the event's data on ChangeAccountModule_show, then passes every
/// event on to Module's HandleEvents.
/// </summary>
public class ChangeAccountModule : Module
{
    public ChangeAccountModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.ChangeAccountModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            // Only a show event is handled in this switch; nothing here hides the view.
            case ModuleConstants.ChangeAccountModule_show:
                APIGame.viewManager.ShowView<ChangeAccountView>(data);
                break;
        }

        base.HandleEvents(type, data);
    }
}
