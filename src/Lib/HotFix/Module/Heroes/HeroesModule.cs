/// <summary>
/// Routes hero event names to the hero views: the hero list, a hero's detail, information and
/// next-level information, production, the level handbook, level-up guild points and hero exchange.
/// A show event opens its view with the event's data, a hide event hides it by type, and every
/// event then goes on to Module's HandleEvents.
/// </summary>
public class HeroesModule : Module
{
    public HeroesModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.HeroesModule_events;
    }

    /// <summary>
    /// No state is read or kept here; each call picks at most one view call by the event name.
    /// </summary>
    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            // HeroesModule_show opens the hero list, HeroesView; the other cases open
            // single-purpose views.
            case ModuleConstants.HeroesModule_show:
                APIGame.viewManager.ShowView<HeroesView>(data);
                break;
            case ModuleConstants.HeroesModule_hide:
                APIGame.viewManager.HideView<HeroesView>();
                break;
            case ModuleConstants.HeroDetailModule_show:
                APIGame.viewManager.ShowView<HeroDetailView>(data);
                break;
            case ModuleConstants.HeroDetailModule_hide:
                APIGame.viewManager.HideView<HeroDetailView>();
                break;
            case ModuleConstants.HeroInformationModule_show:
                APIGame.viewManager.ShowView<HeroInformationView>(data);
                break;
            case ModuleConstants.HeroInformationModule_hide:
                APIGame.viewManager.HideView<HeroInformationView>();
                break;
            // The next level's information has a view of its own, apart from HeroInformationView.
            case ModuleConstants.HeroNextLevelInformationModule_show:
                APIGame.viewManager.ShowView<HeroNextLevelInformationView>(data);
                break;
            case ModuleConstants.HeroNextLevelInformationModule_hide:
                APIGame.viewManager.HideView<HeroNextLevelInformationView>();
                break;
            case ModuleConstants.HeroProduction_show:
                APIGame.viewManager.ShowView<HeroProductionView>(data);
                break;
            case ModuleConstants.HeroProduction_hide:
                APIGame.viewManager.HideView<HeroProductionView>();
                break;
            case ModuleConstants.HeroLevelhandbookView_show:
                APIGame.viewManager.ShowView<HeroLevelhandbookView>(data);
                break;
            case ModuleConstants.HeroLevelhandbookView_hide:
                APIGame.viewManager.HideView<HeroLevelhandbookView>();
                break;
            // The level-up guild points view is routed here, not by GuildModule.
            case ModuleConstants.HeroLevelUpGuildPointView_show:
                APIGame.viewManager.ShowView<HeroLevelUpGuildPointView>(data);
                break;
            case ModuleConstants.HeroLevelUpGuildPointView_hide:
                APIGame.viewManager.HideView<HeroLevelUpGuildPointView>();
                break;
            // The ExchangeHero events open and hide ExchangeHeroView.
            case ModuleConstants.ExchangeHero_show:
                APIGame.viewManager.ShowView<ExchangeHeroView>(data);
                break;
            case ModuleConstants.ExchangeHero_hide:
                APIGame.viewManager.HideView<ExchangeHeroView>();
                break;
        }

        // Runs for every type after the switch, whether or not a case matched.
        base.HandleEvents(type, data);
    }
}
