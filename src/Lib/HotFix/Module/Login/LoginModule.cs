public class LoginModule : Module
{
    public LoginModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.LoginModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case ModuleConstants.MainLoading_show:
                APIGame.viewManager.ShowView<MainLoadingView>(data);
                break;
            case ModuleConstants.MainLoading_hide:
                APIGame.viewManager.HideView<MainLoadingView>();
                break;
            case ModuleConstants.ChooseSignIn_show:
                APIGame.viewManager.ShowView<ChooseSignInView>(data);
                break;
            case ModuleConstants.RegisterSignIn_show:
                APIGame.viewManager.ShowView<RegisterAndSignInView>(data);
                break;
            case ModuleConstants.SelectServer_show:
                APIGame.viewManager.ShowView<SelectServerView>(data);
                break;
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
        }
        // Left out until their views exist (the issue that adds a view maps its events here):
        // ActorLevelUp_show / ActorLevelUp_hide: ActorLevelUpView is not in src/ yet.
        // ChooseUserLogo_show / ChooseUserLogo_hide: ChooseUserLogoView is not in src/ yet.
        // ActivityView_show / ActivityView_hide: ActivityView is not in src/ yet.
        // AdvanceMenuView_show / AdvanceMenuView_hide: AdvanceMenuView is not in src/ yet.
        // GameProduceView_show / GameProduceView_hide: GameProduceView is not in src/ yet.
        // ActivityClassicChallengeView_show / ActivityClassicChallengeView_hide: ActivityClassicChallengeView is not in src/ yet.

        base.HandleEvents(type, data);
    }
}
