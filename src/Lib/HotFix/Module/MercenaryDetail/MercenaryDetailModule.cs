public class MercenaryDetailModule : Module
{
    public MercenaryDetailModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.MercenaryDetailModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case ModuleConstants.MercenaryDetailModule_show:
                APIGame.viewManager.ShowView<MercenaryDetailVIew>(data);
                break;
            case ModuleConstants.MercenaryDetailModule_hide:
                APIGame.viewManager.HideView<MercenaryDetailVIew>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
