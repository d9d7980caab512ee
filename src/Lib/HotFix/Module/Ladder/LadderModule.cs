/// <summary>
/// Maps each ladder event to one ladder view: a *_show event opens that view with the event's
/// payload, and a *_hide event closes it and ignores the payload. ModuleManager reaches the class
/// by the name "LadderModule" and hands it the payload as null, the one value sent, or an object[]
/// of several. Events with no matching case fall out of the switch without effect. Every event,
/// matched or not, then goes to Module.HandleEvents, whose body is empty.
/// </summary>
public class LadderModule : Module
{
    public LadderModule()
    { }

    /// <summary>
    /// ModuleManager checks incoming events against this array only to log a warning; an event
    /// missing from it still reaches HandleEvents, so a new case below also needs its constant
    /// listed in LadderModule_events to avoid that warning.
    /// </summary>
    public override string[] InterestEvents()
    {
        return ModuleConstants.LadderModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        // Case labels must be compile-time constants and pairwise distinct, so two ModuleConstants
        // entries holding the same string would stop this switch from compiling.
        switch (type)
        {
            case ModuleConstants.LadderModule_LadderActivated_show:
                // The data is passed on as received, so LadderActivatedView gets whatever shape
                // the sender used: a single value, or an object[] when several were sent.
                APIGame.viewManager.ShowView<LadderActivatedView>(data);
                break;
            case ModuleConstants.LadderModule_LadderActivated_hide:
                APIGame.viewManager.HideView<LadderActivatedView>();
                break;
            case ModuleConstants.LadderModule_LadderActivatedPreTest_show:
                APIGame.viewManager.ShowView<LadderActivatedPreTestView>(data);
                break;
            case ModuleConstants.LadderModule_LadderActivatedPreTest_hide:
                APIGame.viewManager.HideView<LadderActivatedPreTestView>();
                break;
            case ModuleConstants.LadderModule_LadderWaitView_show:
                APIGame.viewManager.ShowView<LadderWaitView>(data);
                break;
            case ModuleConstants.LadderModule_LadderWaitView_hide:
                APIGame.viewManager.HideView<LadderWaitView>();
                break;
            case ModuleConstants.LadderModule_ladderRuleView_show:
                APIGame.viewManager.ShowView<LadderRuleView>(data);
                break;
            case ModuleConstants.LadderModule_ladderRuleView_hide:
                APIGame.viewManager.HideView<LadderRuleView>();
                break;
            case ModuleConstants.LadderModule_ladderCombatHistoryView_show:
                APIGame.viewManager.ShowView<LadderCombatHistoryView>(data);
                break;
            case ModuleConstants.LadderModule_ladderCombatHistoryView_hide:
                APIGame.viewManager.HideView<LadderCombatHistoryView>();
                break;
            case ModuleConstants.LadderModule_LadderSeasonAwardView_show:
                APIGame.viewManager.ShowView<LadderSeasonAwardView>(data);
                break;
            case ModuleConstants.LadderModule_LadderSeasonAwardView_hide:
                APIGame.viewManager.HideView<LadderSeasonAwardView>();
                break;
            case ModuleConstants.LadderModule_LadderWeeklyAwardView_show:
                APIGame.viewManager.ShowView<LadderWeeklyAwardView>(data);
                break;
            case ModuleConstants.LadderModule_LadderWeeklyAwardView_hide:
                APIGame.viewManager.HideView<LadderWeeklyAwardView>();
                break;
            // The constant is spelled Combart but the view is LadderCombatAwardView, so a search
            // for one name will not find the other.
            case ModuleConstants.LadderModule_LadderCombartAwardView_show:
                APIGame.viewManager.ShowView<LadderCombatAwardView>(data);
                break;
            case ModuleConstants.LadderModule_LadderCombartAwardView_hide:
                APIGame.viewManager.HideView<LadderCombatAwardView>();
                break;
            case ModuleConstants.LadderModule_LadderNewSeasonTipView_show:
                APIGame.viewManager.ShowView<LadderNewSeasonTipView>(data);
                break;
            case ModuleConstants.LadderModule_LadderNewSeasonTipView_hide:
                APIGame.viewManager.HideView<LadderNewSeasonTipView>();
                break;
            // LadderGradeView events open and close LadderActorGradeView, not a class named after
            // the constant.
            case ModuleConstants.LadderModule_LadderGradeView_show:
                APIGame.viewManager.ShowView<LadderActorGradeView>(data);
                break;
            case ModuleConstants.LadderModule_LadderGradeView_hide:
                APIGame.viewManager.HideView<LadderActorGradeView>();
                break;
            case ModuleConstants.LadderModule_ladderSeasonChestView_show:
                APIGame.viewManager.ShowView<LadderSeasonChestView>(data);
                break;
            case ModuleConstants.LadderModule_ladderSeasonChestView_hide:
                APIGame.viewManager.HideView<LadderSeasonChestView>();
                break;
            case ModuleConstants.LadderModule_ladderGroupRuleView_show:
                APIGame.viewManager.ShowView<LadderGroupRuleView>(data);
                break;
            case ModuleConstants.LadderModule_ladderGroupRuleView_hide:
                APIGame.viewManager.HideView<LadderGroupRuleView>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
