/// <summary>
/// Handles the login flow's events together with those of several main-city screens; each case
/// either opens a view with the event's payload or closes it. The module listens to the events in
/// LoginModule_events and is addressed by ModuleManager under "LoginModule". The payload arrives as
/// null, the single value sent, or an object[] of several. Unmatched events do nothing here before
/// reaching the empty Module.HandleEvents.
/// </summary>
public class LoginModule : Module
{
    public LoginModule()
    { }

    public override string[] InterestEvents()
    {
        // ModuleManager uses this array only to warn about unlisted events; a case below for an
        // event absent from LoginModule_events still runs, with a logged warning.
        return ModuleConstants.LoginModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            // MainLoading_show opens MainLoadingView, a different view from the LoadingView that
            // LoadingModule controls.
            case ModuleConstants.MainLoading_show:
                APIGame.viewManager.ShowView<MainLoadingView>(data);
                break;
            case ModuleConstants.MainLoading_hide:
                APIGame.viewManager.HideView<MainLoadingView>();
                break;
            // ChooseSignIn, RegisterSignIn, SelectServer and PVPMenu have show cases only; no hide
            // event in this switch closes those four views.
            case ModuleConstants.ChooseSignIn_show:
                APIGame.viewManager.ShowView<ChooseSignInView>(data);
                break;
            case ModuleConstants.RegisterSignIn_show:
                APIGame.viewManager.ShowView<RegisterAndSignInView>(data);
                break;
            case ModuleConstants.SelectServer_show:
                APIGame.viewManager.ShowView<SelectServerView>(data);
                break;
            // The payload goes to MainCityView untouched, while hide cases such as MainCity_hide
            // ignore data entirely.
            case ModuleConstants.MainCity_show:
                APIGame.viewManager.ShowView<MainCityView>(data);
                break;
            case ModuleConstants.MainCity_hide:
                APIGame.viewManager.HideView<MainCityView>();
                break;
            case ModuleConstants.PVPMenu_show:
                APIGame.viewManager.ShowView<PVPMenuView>(data);
                break;
            case ModuleConstants.ChooseCountry_show:
                APIGame.viewManager.ShowView<ChooseCountryView>(data);
                break;
            case ModuleConstants.ChooseCountry_hide:
                APIGame.viewManager.HideView<ChooseCountryView>();
                break;
            case ModuleConstants.GuideScore_show:
                APIGame.viewManager.ShowView<GuideScoreView>(data);
                break;
            case ModuleConstants.GuideScore_hide:
                APIGame.viewManager.HideView<GuideScoreView>();
                break;
            case ModuleConstants.ActivityChallengeView_show:
                APIGame.viewManager.ShowView<ActivityChallengeView>(data);
                break;
            case ModuleConstants.ActivityChallengeView_hide:
                APIGame.viewManager.HideView<ActivityChallengeView>();
                break;
            case ModuleConstants.ActorLevelUp_show:
                APIGame.viewManager.ShowView<ActorLevelUpView>(data);
                break;
            case ModuleConstants.ActorLevelUp_hide:
                APIGame.viewManager.HideView<ActorLevelUpView>();
                break;
            case ModuleConstants.ChooseUserLogo_show:
                APIGame.viewManager.ShowView<ChooseUserLogoView>(data);
                break;
            case ModuleConstants.ChooseUserLogo_hide:
                APIGame.viewManager.HideView<ChooseUserLogoView>();
                break;
            case ModuleConstants.AdvanceMenuView_show:
                APIGame.viewManager.ShowView<AdvanceMenuView>(data);
                break;
            case ModuleConstants.AdvanceMenuView_hide:
                APIGame.viewManager.HideView<AdvanceMenuView>();
                break;
            case ModuleConstants.GameProduceView_show:
                APIGame.viewManager.ShowView<GameProduceView>(data);
                break;
            case ModuleConstants.GameProduceView_hide:
                APIGame.viewManager.HideView<GameProduceView>();
                break;
            // ActivityView and ActivityClassicChallengeView are separate views from
            // ActivityChallengeView above, each with its own show and hide pair.
            case ModuleConstants.ActivityView_show:
                APIGame.viewManager.ShowView<ActivityView>(data);
                break;
            case ModuleConstants.ActivityView_hide:
                APIGame.viewManager.HideView<ActivityView>();
                break;
            case ModuleConstants.ActivityClassicChallengeView_show:
                APIGame.viewManager.ShowView<ActivityClassicChallengeView>(data);
                break;
            case ModuleConstants.ActivityClassicChallengeView_hide:
                APIGame.viewManager.HideView<ActivityClassicChallengeView>();
                break;
        }

        // This call is reached after any case or none; Module.HandleEvents has an empty body.
        base.HandleEvents(type, data);
    }
}
