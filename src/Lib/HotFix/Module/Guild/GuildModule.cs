/// <summary>
/// Routes guild event names to the guild's views: the main guild screen, search and its options,
/// creation, badge and region choice, guild info, hero requests, donations, player profiles, mail,
/// recruiting, settings and renaming. A show event opens its view with the event's data, a hide
/// event hides it by type, and every event then goes on to Module's HandleEvents.
/// </summary>
public class GuildModule : Module
{
    public GuildModule()
    { }

    public override string[] InterestEvents()
    {
        // Returns the shared ModuleConstants array itself, where the guild event names are listed
        // apart from this switch.
        return ModuleConstants.GuildModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        // Each case is one name and one view; the order of the cases does not matter, since a
        // string switch needs distinct constant labels and picks at most one.
        switch (type)
        {
            // The event's data is handed on unchanged as the view's opening data.
            case ModuleConstants.GuildMainModule_show:
                APIGame.viewManager.ShowView<GuildMainView>(data);
                break;
            case ModuleConstants.GuildMainModule_hide:
                APIGame.viewManager.HideView<GuildMainView>();
                break;
            case ModuleConstants.GuildSearchModule_show:
                APIGame.viewManager.ShowView<GuildSearchView>(data);
                break;
            case ModuleConstants.GuildSearchModule_hide:
                APIGame.viewManager.HideView<GuildSearchView>();
                break;
            case ModuleConstants.GuildCreateModule_show:
                APIGame.viewManager.ShowView<GuildCreateView>(data);
                break;
            case ModuleConstants.GuildCreateModule_hide:
                APIGame.viewManager.HideView<GuildCreateView>();
                break;
            // The badge choice has a view of its own, apart from GuildCreateView.
            case ModuleConstants.GuildSelectBadge_show:
                APIGame.viewManager.ShowView<GuildSelectBadgeView>(data);
                break;
            case ModuleConstants.GuildSelectBadge_hide:
                APIGame.viewManager.HideView<GuildSelectBadgeView>();
                break;
            case ModuleConstants.GuildGetInfo_show:
                APIGame.viewManager.ShowView<GuildGetInfoView>(data);
                break;
            case ModuleConstants.GuildGetInfo_hide:
                APIGame.viewManager.HideView<GuildGetInfoView>();
                break;
            // Hero requests and donation info open as views of their own.
            case ModuleConstants.GuildRequestHero_show:
                APIGame.viewManager.ShowView<GuildRequestHeroView>(data);
                break;
            case ModuleConstants.GuildRequestHero_hide:
                APIGame.viewManager.HideView<GuildRequestHeroView>();
                break;
            case ModuleConstants.GuildDonationInfo_show:
                APIGame.viewManager.ShowView<GuildDonationInfoView>(data);
                break;
            case ModuleConstants.GuildDonationInfo_hide:
                APIGame.viewManager.HideView<GuildDonationInfoView>();
                break;
            // From here on the events are named after their views, with View_ before show or hide.
            case ModuleConstants.GuildPlayerProfileView_show:
                APIGame.viewManager.ShowView<GuildPlayerProfileView>(data);
                break;
            case ModuleConstants.GuildPlayerProfileView_hide:
                APIGame.viewManager.HideView<GuildPlayerProfileView>();
                break;
            case ModuleConstants.GuildMailView_show:
                APIGame.viewManager.ShowView<GuildMailView>(data);
                break;
            case ModuleConstants.GuildMailView_hide:
                APIGame.viewManager.HideView<GuildMailView>();
                break;
            case ModuleConstants.GuildRecruitView_show:
                APIGame.viewManager.ShowView<GuildRecruitView>(data);
                break;
            case ModuleConstants.GuildRecruitView_hide:
                APIGame.viewManager.HideView<GuildRecruitView>();
                break;
            case ModuleConstants.GuildSettingView_show:
                APIGame.viewManager.ShowView<GuildSettingView>(data);
                break;
            case ModuleConstants.GuildSettingView_hide:
                APIGame.viewManager.HideView<GuildSettingView>();
                break;
            case ModuleConstants.GuildChangeNameView_show:
                APIGame.viewManager.ShowView<GuildChangeNameView>(data);
                break;
            case ModuleConstants.GuildChangeNameView_hide:
                APIGame.viewManager.HideView<GuildChangeNameView>();
                break;
            // The GuildSelectRegion events open GuildChooseRegionView, a view not named after
            // them.
            case ModuleConstants.GuildSelectRegion_show:
                APIGame.viewManager.ShowView<GuildChooseRegionView>(data);
                break;
            case ModuleConstants.GuildSelectRegion_hide:
                APIGame.viewManager.HideView<GuildChooseRegionView>();
                break;
            // The search options have a view of their own, apart from GuildSearchView.
            case ModuleConstants.GuildSearchOption_show:
                APIGame.viewManager.ShowView<GuildSearchOptionView>(data);
                break;
            case ModuleConstants.GuildSearchOption_hide:
                APIGame.viewManager.HideView<GuildSearchOptionView>();
                break;
        }

        // Runs for every type after the switch, so unmatched names reach the base class too.
        base.HandleEvents(type, data);
    }
}
