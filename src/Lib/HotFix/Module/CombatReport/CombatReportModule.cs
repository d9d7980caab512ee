/// <summary>
/// Shows or hides EndlessWarCombatReportView on the endless-war combat report events, then passes
/// every event on to Module's HandleEvents.
/// </summary>
public class CombatReportModule : Module
{
    public CombatReportModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.CombatReportModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            // The report events are listed under CombatReportModule_events but named after the
            // endless war.
            case ModuleConstants.EndlesswarCombatModule_Report_show:
                APIGame.viewManager.ShowView<EndlessWarCombatReportView>(data);
                break;
            case ModuleConstants.EndlesswarCombatModule_Report_hide:
                APIGame.viewManager.HideView<EndlessWarCombatReportView>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
