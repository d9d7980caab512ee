/*
 * Wraps the weekly PvP event calls. Each one posts through PostResult, so every answer comes as a
 * Result<T> holding the event's state, a match result, a plain string or the history list.
 */
using System.Collections.Generic;

/// <summary>
/// The PvP event (weekly challenge) commands of ActivityChallengeViewModel.
/// </summary>
public static partial class GameService
{
    public static void PvpEventDashboard(ServiceResponseHandler handler)
    {
        PostResult<ActorPvpEventDashboard>("pvpEventDashboard", handler);
    }

    /// <summary>
    /// free is sent as "true" or "false".
    /// </summary>
    public static void JoinPvpEvent(int eventId, bool free, ServiceResponseHandler handler)
    {
        PostResult<ActorPvpEventVO>("joinPvpEvent", handler, "eventId", eventId, "free", free);
    }

    public static void ClaimPvpEventBonus(int eventId, int credit, ServiceResponseHandler handler)
    {
        // credit is sent as plain invariant digits.
        PostResult<ActorPvpEventVO>("claimPvpEventBonus", handler, "eventId", eventId, "credit", credit);
    }

    public static void OpenPvpEventChest(int eventId, ServiceResponseHandler handler)
    {
        PostResult<ActorPvpEventVO>("openPvpEventChest", handler, "eventId", eventId);
    }

    /// <summary>
    /// An int[] is not IConvertible, so cardIds goes as its JSON text.
    /// </summary>
    public static void ChoosePvpRandomDeckRewards(int eventId, int[] cardIds, ServiceResponseHandler handler)
    {
        PostResult<ActorPvpEventVO>("choosePvpRandomDeckRewards", handler, "eventId", eventId, "cardIds", cardIds);
    }

    // Looks for a rival of the event for the team, on the event's battlefield.
    public static void PvpEventMatch(int eventId, int siteId, CombatForm form, ServiceResponseHandler handler)
    {
        // siteId goes as digits, form as the CombatForm's JSON.
        PostResult<PvpLadderMatchResult>("pvpEventMatch", handler, "eventId", eventId, "siteId", siteId, "form", form);
    }

    public static void CancelPvpEventMatch(int eventId, ServiceResponseHandler handler)
    {
        PostResult<string>("cancelPvpEventMatch", handler, "eventId", eventId);
    }

    /// <summary>
    /// The given actorId is sent in place of the session's, so the history of another actor can be
    /// asked for.
    /// </summary>
    public static void PvpEventCombatHistory(long actorId, ServiceResponseHandler handler)
    {
        PostResult<List<WeeklyEventHistoryVo>>("pvpEventCombatHistory", handler, "actorId", actorId);
    }
}
