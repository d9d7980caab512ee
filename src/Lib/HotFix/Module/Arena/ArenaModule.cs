/// <summary>
/// Maps arena and mine-arena event names to views through APIGame.viewManager: a show event opens
/// its view with the event's data, and a hide event hides the view of that type. The module keeps
/// no state, and every event, matched or not, is then passed on to Module's own HandleEvents.
/// </summary>
public class ArenaModule : Module
{
    /// <summary>
    /// Empty: the module needs no setup, and all of its work happens in HandleEvents.
    /// </summary>
    public ArenaModule()
    { }

    public override string[] InterestEvents()
    {
        // Returns the shared ModuleConstants array itself, not a copy, so the list of event names
        // this module declares is kept there, apart from the switch below.
        return ModuleConstants.ArenaModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        // Cases match the event name by exact string equality. A type that matches no case, null
        // included, skips the switch and only reaches the base call.
        switch (type)
        {
            case ModuleConstants.ArenaModule_show:
                // The event's data is handed on unchanged as the view's opening data; what it must
                // hold is for ArenaMainView to read.
                APIGame.viewManager.ShowView<ArenaMainView>(data);
                break;
            case ModuleConstants.ArenaModule_hide:
                // Hide cases take the view by type alone; the event's data goes unused here.
                APIGame.viewManager.HideView<ArenaMainView>();
                break;
            case ModuleConstants.ArenaHistoryModule_show:
                APIGame.viewManager.ShowView<ArenaHistoryView>(data);
                break;
            case ModuleConstants.ArenaHistoryModule_hide:
                APIGame.viewManager.HideView<ArenaHistoryView>();
                break;
            case ModuleConstants.ArenaAwardModule_show:
                APIGame.viewManager.ShowView<ArenaAwardView>(data);
                break;
            case ModuleConstants.ArenaAwardModule_hide:
                APIGame.viewManager.HideView<ArenaAwardView>();
                break;
            case ModuleConstants.ArenaRuleModule_show:
                APIGame.viewManager.ShowView<ArenaRuleView>(data);
                break;
            case ModuleConstants.ArenaRuleModule_hide:
                APIGame.viewManager.HideView<ArenaRuleView>();
                break;
            case ModuleConstants.ArenaHighestRankModule_show:
                APIGame.viewManager.ShowView<ArenaHighestRankView>(data);
                break;
            case ModuleConstants.ArenaHighestRankModule_hide:
                APIGame.viewManager.HideView<ArenaHighestRankView>();
                break;
            case ModuleConstants.ArenaTipsModule_show:
                APIGame.viewManager.ShowView<ArenaTipsView>(data);
                break;
            case ModuleConstants.ArenaTipsModule_hide:
                APIGame.viewManager.HideView<ArenaTipsView>();
                break;
            // The mine-arena screens are also routed by this module, from the MineArena_ events.
            case ModuleConstants.MineArena_show:
                APIGame.viewManager.ShowView<MineArenaView>(data);
                break;
            case ModuleConstants.MineArena_hide:
                APIGame.viewManager.HideView<MineArenaView>();
                break;
            case ModuleConstants.MineArena_FloorList_show:
                APIGame.viewManager.ShowView<MineListView>(data);
                break;
            case ModuleConstants.MineArena_FloorList_hide:
                APIGame.viewManager.HideView<MineListView>();
                break;
            case ModuleConstants.MineArena_Chest_show:
                APIGame.viewManager.ShowView<MineOverView>(data);
                break;
            case ModuleConstants.MineArena_Chest_hide:
                APIGame.viewManager.HideView<MineOverView>();
                break;
            case ModuleConstants.MineArena_history_show:
                APIGame.viewManager.ShowView<MineHistoryView>(data);
                break;
            case ModuleConstants.MineArena_history_hide:
                APIGame.viewManager.HideView<MineHistoryView>();
                break;
            case ModuleConstants.MineArena_rule_show:
                APIGame.viewManager.ShowView<MineRuleView>(data);
                break;
            case ModuleConstants.MineArena_rule_hide:
                APIGame.viewManager.HideView<MineRuleView>();
                break;
        }

        // Runs after the switch for every type, so the base class sees each event only after any
        // view has been shown or hidden.
        base.HandleEvents(type, data);
    }
}
