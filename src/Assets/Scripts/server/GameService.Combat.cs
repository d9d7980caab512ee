/// <summary>
/// The battle commands of the combat core (CombatManager, GameUtil.StartCombat) and of the formation (FormationViewModel).
/// </summary>
public static partial class GameService
{
    // A story or training site's battle begins: the server gives its id, its random numbers and the drops.
    public static void StartCombat(int siteId, CombatForm form, ServiceResponseHandler handler)
    {
        PostResult<CombatStartResult>("startCombat", handler, "siteId", siteId, "form", form);
    }

    // The report of a finished site battle (story, training); the server answers the stars won, with the rewards.
    public static void FinishCombat(long combatId, int siteId, CombatReportVO report, ServiceResponseHandler handler)
    {
        PostResult<int>("finishCombat", handler, "combatId", combatId, "siteId", siteId, "report", report);
    }

    // The report of a trial room's battle; the server answers the trial's state after it.
    public static void FinishTrialCombat(long combatId, int siteId, CombatReportVO report, ServiceResponseHandler handler)
    {
        PostResult<TrialCombatEndResult>("finishTrialCombat", handler, "combatId", combatId, "siteId", siteId, "report", report);
    }

    // An operation of the running endless battle, which the server keeps.
    public static void EndlessCombatOperation(string operation, ServiceResponseHandler handler)
    {
        PostResult<bool>("endlessCombatOperation", handler, "operation", operation);
    }

    public static void FinishEndlessCombat(CombatReportVO report, ServiceResponseHandler handler)
    {
        PostResult<ActorEndlessDashboard>("finishEndlessCombat", handler, "report", report);
    }

    public static void FinishGuildExpeditionCombat(long combatId, CombatReportVO report, ServiceResponseHandler handler)
    {
        PostResult<FinishGuildExpeditionCombatResult>("finishGuildExpeditionCombat", handler, "combatId", combatId, "report", report);
    }

    // The ban phase of a real-time match: one of the rival's cards is banned; then the player forms the team.
    public static void DisableLadderCard(long gameId, int mercenaryId, ServiceResponseHandler handler)
    {
        PostResult<bool>("disableLadderCard", handler, "gameId", gameId, "mercenaryId", mercenaryId);
    }

    // The bans are over: the server answers the site of the match.
    public static void BeginLadderFormation(long gameId, ServiceResponseHandler handler)
    {
        PostResult<int>("beginLadderFormation", handler, "gameId", gameId);
    }
}
