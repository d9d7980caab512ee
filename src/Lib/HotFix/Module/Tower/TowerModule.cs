/// <summary>
/// Opens TowerView, passing the show event's payload unchanged, and closes it on the hide event;
/// any other event sent to "TowerModule" leaves the view untouched.
/// </summary>
public class TowerModule : Module
{
    public TowerModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.TowerModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case ModuleConstants.TowerModule_show:
                APIGame.viewManager.ShowView<TowerView>(data);
                break;
            case ModuleConstants.TowerModule_hide:
                APIGame.viewManager.HideView<TowerView>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
