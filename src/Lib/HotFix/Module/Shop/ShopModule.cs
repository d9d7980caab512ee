/// <summary>
/// Opens and closes the shop's views, from the shop itself to card detail, reward and lucky-draw
/// windows. Each *_show event hands its payload, unchanged, to its view, and each *_hide event
/// closes that view without looking at data. Events not matched here do nothing and then reach the
/// empty Module.HandleEvents.
/// </summary>
public class ShopModule : Module
{
    public ShopModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.ShopModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            // The payload is whatever the sender passed to DispaterEventToModule: null with no
            // data, the value with one, an object[] with more; ShopTotalView must accept that
            // shape.
            case ModuleConstants.ShopTotalModule_show:
                APIGame.viewManager.ShowView<ShopTotalView>(data);
                break;
            case ModuleConstants.ShopTotalModule_hide:
                APIGame.viewManager.HideView<ShopTotalView>();
                break;
            case ModuleConstants.ShopMercenaryCardDetailModule_show:
                APIGame.viewManager.ShowView<ShopMercenaryCardDetailView>(data);
                break;
            case ModuleConstants.ShopMercenaryCardDetailModule_hide:
                APIGame.viewManager.HideView<ShopMercenaryCardDetailView>();
                break;
            // The constant and view names differ here: ShopChestCardDetailModule drives
            // ShopChestDetailView, and ShopSupportCardDetailModule drives ShopSupportDetailView.
            case ModuleConstants.ShopChestCardDetailModule_show:
                APIGame.viewManager.ShowView<ShopChestDetailView>(data);
                break;
            case ModuleConstants.ShopChestCardDetailModule_hide:
                APIGame.viewManager.HideView<ShopChestDetailView>();
                break;
            case ModuleConstants.ShopSupportCardDetailModule_show:
                APIGame.viewManager.ShowView<ShopSupportDetailView>(data);
                break;
            case ModuleConstants.ShopSupportCardDetailModule_hide:
                APIGame.viewManager.HideView<ShopSupportDetailView>();
                break;
            // ShopMonthlyCardInfoModule events open MonthlyCardInfoView, whose name has no Shop
            // prefix.
            case ModuleConstants.ShopMonthlyCardInfoModule_show:
                APIGame.viewManager.ShowView<MonthlyCardInfoView>(data);
                break;
            case ModuleConstants.ShopMonthlyCardInfoModule_hide:
                APIGame.viewManager.HideView<MonthlyCardInfoView>();
                break;
            case ModuleConstants.SubscribeTipModule_show:
                APIGame.viewManager.ShowView<SubscribeTipView>(data);
                break;
            case ModuleConstants.SubscribeTipModule_hide:
                APIGame.viewManager.HideView<SubscribeTipView>();
                break;
            case ModuleConstants.ShopReward_show:
                APIGame.viewManager.ShowView<ShopRewardView>(data);
                break;
            case ModuleConstants.ShopReward_hide:
                APIGame.viewManager.HideView<ShopRewardView>();
                break;
            // The LuckyBag and LuckyMagicBox constants carry no module prefix, yet they reach
            // these views only when ModuleManager is told "ShopModule".
            case ModuleConstants.LuckyBag_show:
                APIGame.viewManager.ShowView<LuckyBagView>(data);
                break;
            case ModuleConstants.LuckyBag_hide:
                APIGame.viewManager.HideView<LuckyBagView>();
                break;
            case ModuleConstants.LuckyMagicBox_show:
                APIGame.viewManager.ShowView<LuckyMagicBoxView>(data);
                break;
            case ModuleConstants.LuckyMagicBox_hide:
                APIGame.viewManager.HideView<LuckyMagicBoxView>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
