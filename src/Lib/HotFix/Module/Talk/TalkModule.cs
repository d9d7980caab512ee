/// <summary>
/// Shows TalkView with the show event's payload and hides it on the hide event; the events it
/// listens to come from the TalkModuel_events array.
/// </summary>
public class TalkModule : Module
{
    public TalkModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.TalkModuel_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case ModuleConstants.TalkModule_show:
                APIGame.viewManager.ShowView<TalkView>(data);
                break;
            case ModuleConstants.TalkModule_hide:
                APIGame.viewManager.HideView<TalkView>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
