using game.views;

public class EndlessWarModule : Module
{
    public EndlessWarModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.EndlessWarModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case ModuleConstants.EndlessWarMainModule_show:
                APIGame.viewManager.ShowView<EndlessWarMainView>(data);
                break;
            case ModuleConstants.EndlessWarMainModule_hide:
                APIGame.viewManager.HideView<EndlessWarMainView>();
                break;
            case ModuleConstants.EndlessWarAwardModule_show:
                APIGame.viewManager.ShowView<EndlessWarAwardView>(data);
                break;
            case ModuleConstants.EndlessWarAwardModule_hide:
                APIGame.viewManager.HideView<EndlessWarAwardView>();
                break;
            case ModuleConstants.EndlessWarUnlockDegreeModule_show:
                APIGame.viewManager.ShowView<EndlessUnlockView>(data);
                break;
            case ModuleConstants.EndlessWarUnlockDegreeModule_hide:
                APIGame.viewManager.HideView<EndlessUnlockView>();
                break;
        }
        // Left out until their views exist (the issue that adds a view maps its events here):
        // EndlessWarRuleModule_show / EndlessWarRuleModule_hide: the endless-war rule view (a subclass of EndlessRuleBaseView) is not in src/ yet.

        base.HandleEvents(type, data);
    }
}
