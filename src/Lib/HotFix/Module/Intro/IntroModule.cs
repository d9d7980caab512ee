/// <summary>
/// Opens IntroView with the show event's payload and closes it on the hide event; ModuleManager
/// reaches this class by the name "IntroModule", and any other event does nothing here.
/// </summary>
public class IntroModule : Module
{
    public IntroModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.IntroModuel_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case ModuleConstants.IntroModule_show:
                APIGame.viewManager.ShowView<IntroView>(data);
                break;
            case ModuleConstants.IntroModule_hide:
                APIGame.viewManager.HideView<IntroView>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
