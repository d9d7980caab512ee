
/// <summary>
/// Serves the combat-report screen of the endless war: it caches the dashboard passed to
/// GetEndlessWarCombatReport and builds the view object for the combat's chapter from it. Leaving
/// the report hides the combat module, returns to or opens the main endless-war view, and posts a
/// closed notification carrying the dashboard.
/// </summary>
public class CombatReportViewModel : ViewModel {
    private ActorEndlessDashboard _dashboard;

    public CombatReportViewModel() { }

    public override string[] InterestedNotifications() {
        return new string[] { "ACTOR_ENDLESS_WAR_COMBAT_REPORT_CHANGED" };
    }

    public EndlessChapterVO GetEndlessWarCombatReport(ActorEndlessDashboard dashboard) {
        _dashboard = dashboard;
        EndlessChapterVO chapter = GetSelectedEndlessChapterVo(_dashboard.combat.site.chapterId);
        return chapter;
    }

    /// <summary>
    /// Needs _dashboard set by GetEndlessWarCombatReport first; an unknown id leaves actorChapter
    /// null, which is passed on as is.
    /// </summary>
    public EndlessChapterVO GetSelectedEndlessChapterVo(int selectedEndlessChpaterId) {
        EndlessChapterVO chapter = null;
        ActorEndlessChapter actorChapter;
        _dashboard.chapters.TryGetValue(selectedEndlessChpaterId, out actorChapter);
        chapter = EndlessChapterVO.Initialize(actorChapter, _dashboard.combat, _dashboard.status);
        return chapter;
    }

    public void OpneEndlessWarMainView() {
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_hide", null);
        EndlessWarMainView view = APIGame.viewManager.GetView<EndlessWarMainView>();
        if(APIGame.viewManager.IsInStack(view)) {
            APIGame.viewManager.PopViewUntil<EndlessWarMainView>();
        } else {
            APIGame.moduleManager.DispaterEventToModule(
                "EndlessWarModule",
                "EndlessWarMainModule_show",
                null
            );
        }
        _dashboard.Notify("ACTOR_ENDLESS_WAR_COMBAT_REPORT_CLOSED", _dashboard);
    }


}
