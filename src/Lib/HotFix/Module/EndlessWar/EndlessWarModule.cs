/*
 * Routes endless-war event names to its main, award, unlock and rule views through
 * APIGame.viewManager, and showing the main view also runs the endless-war model's change handler.
 * Every event, matched or not, then goes on to Module's HandleEvents.
 */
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
                // ShowView comes before the handler, so the screen is already open when the
                // model's change is replayed to it below.
                APIGame.viewManager.ShowView<EndlessWarMainView>(data);
                // the dashboard may have arrived before the screen listened to its model: let it read the model now
                if (APIGame.viewModelManager.endlessWarModel.ChangeHandler != null)
                {
                    // The handler takes no arguments; the null check above keeps the call from
                    // throwing when nothing is attached, and this is the only show case that makes
                    // the call.
                    APIGame.viewModelManager.endlessWarModel.ChangeHandler();
                }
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
                // The unlock-degree events open and hide EndlessUnlockView.
                APIGame.viewManager.ShowView<EndlessUnlockView>(data);
                break;
            case ModuleConstants.EndlessWarUnlockDegreeModule_hide:
                APIGame.viewManager.HideView<EndlessUnlockView>();
                break;
            case ModuleConstants.EndlessWarRuleModule_show:
                APIGame.viewManager.ShowView<EndlessWarRuleView>(data);
                break;
            case ModuleConstants.EndlessWarRuleModule_hide:
                APIGame.viewManager.HideView<EndlessWarRuleView>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
