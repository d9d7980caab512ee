/// <summary>
/// Controls three chest-opening views, the plain, the reelect and the one-of-two chest, each
/// through its own show and hide event pair; show events forward the payload as received.
/// </summary>
public class OpenChestModule : Module
{
    public OpenChestModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.OpenChestModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case ModuleConstants.OpenChestModule_show:
                APIGame.viewManager.ShowView<OpenChestView>(data);
                break;
            case ModuleConstants.OpenChestModule_hide:
                APIGame.viewManager.HideView<OpenChestView>();
                break;
            // These events are named OpenReelectChestModule_* and OpenOneOfTwoChestModule_* but
            // are still handled by this class, because ModuleManager sends an event to the module
            // whose name it is given.
            case ModuleConstants.OpenReelectChestModule_show:
                APIGame.viewManager.ShowView<OpenReelectChestView>(data);
                break;
            case ModuleConstants.OpenReelectChestModule_hide:
                APIGame.viewManager.HideView<OpenReelectChestView>();
                break;
            case ModuleConstants.OpenOneOfTwoChestModule_show:
                APIGame.viewManager.ShowView<OpenOneOfTwoChestView>(data);
                break;
            case ModuleConstants.OpenOneOfTwoChestModule_hide:
                APIGame.viewManager.HideView<OpenOneOfTwoChestView>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
