/// <summary>
/// Routes combat event names to the battle's views: the combat screen and its settings, reports,
/// star explanation, prediction and battle UI, plus the endless-war hero choice and the arena and
/// guild-expedition reports. A show event opens its view with the event's data and a hide event
/// hides it by type. Every event then goes on to Module's HandleEvents.
/// </summary>
public class CombatModule : Module
{
    public CombatModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.CombatModule_events;
    }

    /// <summary>
    /// No state is read or kept; each call only picks one view call by the event name and then
    /// hands the event to the base class.
    /// </summary>
    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case ModuleConstants.CombatModule_show:
                APIGame.viewManager.ShowView<CombatView>(data);
                break;
            case ModuleConstants.CombatModule_hide:
                APIGame.viewManager.HideView<CombatView>();
                break;
            case ModuleConstants.CombatModule_Seting_show:
                APIGame.viewManager.ShowView<CombatSetingView>(data);
                break;
            case ModuleConstants.CombatModule_Seting_hide:
                APIGame.viewManager.HideView<CombatSetingView>();
                break;
            case ModuleConstants.CombatModule_Report_show:
                APIGame.viewManager.ShowView<CombatReportView>(data);
                break;
            case ModuleConstants.CombatModule_Report_hide:
                APIGame.viewManager.HideView<CombatReportView>();
                break;
            // The StarElucidation events open and hide StarElucidationView.
            case ModuleConstants.CombatModule_StarElucidation_show:
                APIGame.viewManager.ShowView<StarElucidationView>(data);
                break;
            case ModuleConstants.CombatModule_StarElucidation_hide:
                APIGame.viewManager.HideView<StarElucidationView>();
                break;
            // The EndlessBoss events open and hide EndlessWarChooseHeroView, a view not named
            // after them.
            case ModuleConstants.CombatModule_EndlessBoss_show:
                APIGame.viewManager.ShowView<EndlessWarChooseHeroView>(data);
                break;
            case ModuleConstants.CombatModule_EndlessBoss_hide:
                APIGame.viewManager.HideView<EndlessWarChooseHeroView>();
                break;
            // CombatUI_show opens CombatUIView; hiding that view is not routed through this
            // switch.
            case ModuleConstants.CombatModule_CombatUI_show:
                APIGame.viewManager.ShowView<CombatUIView>(data);
                break;
            case ModuleConstants.CombatModule_CombatPredict_show:
                APIGame.viewManager.ShowView<CombatPredictView>(data);
                break;
            case ModuleConstants.CombatModule_CombatPredict_hide:
                APIGame.viewManager.HideView<CombatPredictView>();
                break;
            // Arena and guild-expedition reports are opened from these combat events, not from the
            // arena or guild modules.
            case ModuleConstants.CombatModule_ArenaReport_show:
                APIGame.viewManager.ShowView<ArenaReportView>(data);
                break;
            case ModuleConstants.CombatModule_ArenaReport_hide:
                APIGame.viewManager.HideView<ArenaReportView>();
                break;
            case ModuleConstants.CombatModule_GuildExpedition_Report_show:
                APIGame.viewManager.ShowView<GuildExpeditionReportView>(data);
                break;
            case ModuleConstants.CombatModule_GuildExpedition_Report_hide:
                APIGame.viewManager.HideView<GuildExpeditionReportView>();
                break;
        }
        // Runs for every type after the switch, whether or not a case matched.
        base.HandleEvents(type, data);
    }
}
