/// <summary>
/// Opens and closes the mail list, a mail's detail and the item reward view, passing a show event's
/// payload unchanged to the view; hide events ignore the payload.
/// </summary>
public class MailModule : Module
{
    public MailModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.MailModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case ModuleConstants.MailModule_MailMain_show:
                APIGame.viewManager.ShowView<MailMainView>(data);
                break;
            case ModuleConstants.MailModule_MailMain_hide:
                APIGame.viewManager.HideView<MailMainView>();
                break;
            case ModuleConstants.MailModule_MailDetail_show:
                APIGame.viewManager.ShowView<MailDetailView>(data);
                break;
            case ModuleConstants.MailModule_MailDetail_hide:
                APIGame.viewManager.HideView<MailDetailView>();
                break;
            // Whatever the constant's prefix, ModuleManager routes by module name, so
            // ItemRewardView opens from these events only when they are sent to "MailModule".
            case ModuleConstants.MailModule_ItemReward_show:
                APIGame.viewManager.ShowView<ItemRewardView>(data);
                break;
            case ModuleConstants.MailModule_ItemReward_hide:
                APIGame.viewManager.HideView<ItemRewardView>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
