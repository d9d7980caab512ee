/// <summary>
/// Shows LoadingView with the payload of the show event and hides it on the hide event; events sent
/// to "LoadingModule" that match neither case leave the view as it is.
/// </summary>
public class LoadingModule : Module
{
    public LoadingModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.LoadingModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case ModuleConstants.LoadingModule_show:
                APIGame.viewManager.ShowView<LoadingView>(data);
                break;
            case ModuleConstants.LoadingModule_hide:
                APIGame.viewManager.HideView<LoadingView>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
