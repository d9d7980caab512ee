using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The PvP events (weekly and classic challenges) and the Twitch tournament state of the player: their dashboard,
/// joining an event, its chest and bonuses, the random-deck rewards, the combat history, and the event combat.
/// </summary>
public class ActivityChallengeViewModel : PvpViewModel
{
    public const string LADDER_PVP_EVENT_COMBAT_CONTINUE = "ladder_pvp_event_combat_continue";
    public const string PVP_EVENT_COMBAT_REPORT_CLOSED = "PVP_EVENT_COMBAT_REPORT_CLOSED";

    // Raised when the player's membership changes (an event's free chances depend on it).
    public event Action OnMembershipChange;

    // The rival found for the event's battle, until the waiting screen starts it.
    private PvpLadderMatchResult _matchResult;

    public override string[] InterestedNotifications()
    {
        return new string[] { Actor.MEMBERSHIP_CHANGED, LADDER_PVP_EVENT_COMBAT_CONTINUE, PVP_EVENT_COMBAT_REPORT_CLOSED };
    }

    public override void HandleNotification(Notice notice)
    {
        switch (notice.Name)
        {
            case Actor.MEMBERSHIP_CHANGED:
                if (OnMembershipChange != null)
                {
                    OnMembershipChange();
                }
                break;
            case LADDER_PVP_EVENT_COMBAT_CONTINUE:
                InitActivityCombat();
                break;
            case PVP_EVENT_COMBAT_REPORT_CLOSED:
                // The report of an event battle is closed: the events as the battle's end left them.
                PvpEventCombatFinishResultVO result = notice.Body as PvpEventCombatFinishResultVO;
                if (result != null && result.dashboard != null)
                {
                    GameData.initialBean.pvpEventDashboard = result.dashboard;
                    DispatchChange();
                }
                break;
        }
    }

    private ActorPvpEventDashboard dashboard
    {
        get { return GameData.initialBean.pvpEventDashboard; }
    }

    private ActorPvpEventRecordVO record
    {
        get { return dashboard == null ? null : dashboard.record; }
    }

    // The player's events by event id, or null when he has none.
    public IntJsonMap<ActorPvpEventVO> GetActorPvpEvents()
    {
        return record == null ? null : record.events;
    }

    public TwitchTournamentStateVO GetTwitchTournamentStateVo()
    {
        return record == null ? null : record.twitchTournamentState;
    }

    public void SetTwitchTournamentStateVo(TwitchTournamentStateVO vo)
    {
        if (record != null)
        {
            record.twitchTournamentState = vo;
        }
    }

    // An event can be entered when it is not locked (lockStatus 1; otherwise its lockMessage tells why).
    public bool CheckOpenCondition(int lockStatus)
    {
        return lockStatus == 1;
    }

    // Reloads the events; shows the event screen (showView) or lets the open one refresh.
    public void OpenActivityChallenge(bool showView)
    {
        HUDView.Show();
        GameService.PvpEventDashboard(delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (!GameUtil.CheckResponse(response))
            {
                return;
            }
            var message = response.message as Result<ActorPvpEventDashboard>;
            if (message.result != null)
            {
                GameData.initialBean.pvpEventDashboard = message.result;
            }
            if (showView)
            {
                ActivityWeekly.activity = true;
                APIGame.moduleManager.DispaterEventToModule("LoginModule", ModuleConstants.ActivityChallengeView_show, null);
            }
            else
            {
                DispatchChange();
            }
        });
    }

    // Joins an event, with a free chance or for the ticket price.
    public void JoinPvpEvent(ActorPvpEventVO vo, bool free, Action<ActorPvpEventVO> callback)
    {
        HUDView.Show();
        GameService.JoinPvpEvent(vo.eventId, free, delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (!GameUtil.CheckResponse(response))
            {
                return;
            }
            var joined = UpdateActorPvpEvent((response.message as Result<ActorPvpEventVO>).result);
            if (joined != null)
            {
                SetActivityMode(joined);
            }
            if (callback != null)
            {
                callback(joined);
            }
        });
    }

    // Buys the bonus of an event reached with the given credit; the callback gets what the player acquired.
    public void ClaimPvpEventBonus(ActorPvpEventVO vo, int credit, Action<ActorChanges> callback)
    {
        HUDView.Show();
        GameService.ClaimPvpEventBonus(vo.eventId, credit, delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (!GameUtil.CheckResponse(response))
            {
                return;
            }
            var message = response.message as Result<ActorPvpEventVO>;
            UpdateActorPvpEvent(message.result);
            if (callback != null)
            {
                callback(message.changes);
            }
        });
    }

    // Opens the chest the player won in the event.
    public void OpenPvpEventChest(ActorPvpEventVO vo, Action callback)
    {
        HUDView.Show();
        GameService.OpenPvpEventChest(vo.eventId, delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (!GameUtil.CheckResponse(response))
            {
                return;
            }
            UpdateActorPvpEvent((response.message as Result<ActorPvpEventVO>).result);
            if (callback != null)
            {
                callback();
            }
        });
    }

    // Takes the chosen reward cards into the random deck of the event.
    public void ChoosePvpRandomDeckRewards(ActorPvpEventVO vo, int[] cardIds, Action<ActorPvpEventVO> callback)
    {
        HUDView.Show();
        GameService.ChoosePvpRandomDeckRewards(vo.eventId, cardIds, delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (!GameUtil.CheckResponse(response))
            {
                return;
            }
            var updated = UpdateActorPvpEvent((response.message as Result<ActorPvpEventVO>).result);
            if (callback != null)
            {
                callback(updated);
            }
        });
    }

    // Shows the event combats of the player.
    public void OpenEventCombatHistory(int actorId)
    {
        HUDView.Show();
        GameService.PvpEventCombatHistory(actorId, delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                var message = response.message as Result<List<WeeklyEventHistoryVo>>;
                APIGame.viewManager.ShowView<ActivityEventHistoryView>(message.result ?? new List<WeeklyEventHistoryVo>());
            }
        });
    }

    // The chests of an event, by the credit that wins them.
    public List<RankingAwardVO> GetActorPvpEventChests(ActorPvpEventVO vo)
    {
        var result = new List<RankingAwardVO>();
        if (vo == null || vo.pvpEvent == null || vo.pvpEvent.chests == null)
        {
            return result;
        }
        foreach (var pair in vo.pvpEvent.chests.OrderBy(x => x.Key))
        {
            var chest = new PvpEventChest { credit = pair.Key, chest = pair.Value };
            result.Add(RankingAwardVO.Initialize(chest, APIGame.LOC_TEXT("ACTIVITY_VIEW_007", pair.Key)));
        }
        return result;
    }

    // Looks for a rival of the event with the formation; the result comes through BasicMatchCompleted (with the rival's
    // face when one is found), and the event holds the battle's game.
    public void SendPvpEventMatch(ActorPvpEventVO vo, FormationVO formation)
    {
        _matchResult = null;
        CombatForm form = CombatForm.TransformFromFormationVO(formation.attackForm);
        GameService.PvpEventMatch(vo.eventId, formation.siteId, form, delegate(ServiceResponse response)
        {
            PvpLadderMatchResult result = GameUtil.CheckResponse(response) ? (response.message as Result<PvpLadderMatchResult>).result : null;
            if (result == null || result.match == null || result.match.code != PvpErrorCode.OK)
            {
                InvokeBasicMatch(false, 0);
                return;
            }
            _matchResult = result;
            dashboard.combatGame = result.combatGame;
            InvokeBasicMatch(true, result.match.defender.face);
        });
    }

    // Stops looking for an opponent in the event the player plays (ActivityWeekly.eventId).
    public void CancelPvpEventMatch()
    {
        GameService.CancelPvpEventMatch(ActivityWeekly.eventId, delegate(ServiceResponse response)
        {
            if (GameUtil.CheckResponse(response))
            {
                InvokeBasicMatch(false, 0);
                APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_LadderWaitView_hide", null);
            }
        });
    }

    // Starts the event combat just matched, or resumes the one the server holds for the player, in the mode of its event.
    public void InitActivityCombat()
    {
        if (dashboard == null || dashboard.combatGame == null)
        {
            return;
        }
        var events = GetActorPvpEvents();
        ActorPvpEventVO vo;
        if (events != null && events.TryGetValue(ActivityWeekly.eventId, out vo))
        {
            SetActivityMode(vo);
        }
        ActivityWeekly.activity = true;
        if (_matchResult != null)
        {
            PvpLadderMatchResult matched = _matchResult;
            _matchResult = null;
            InitCombat(matched.match, matched.combatGame);
            return;
        }
        DeduceCombat(dashboard.combatGame);
    }

    // The event being played: its id and mode for the combats.
    private void SetActivityMode(ActorPvpEventVO vo)
    {
        ActivityWeekly.eventId = vo.eventId;
        if (vo.pvpEvent != null)
        {
            ActivityWeekly.creditMode = vo.pvpEvent.creditMode;
            ActivityWeekly.InitMode(vo.pvpEvent.mode, vo.pvpEvent.@params);
        }
    }

    // Puts the server's copy of an event into the dashboard; returns it.
    private ActorPvpEventVO UpdateActorPvpEvent(ActorPvpEventVO vo)
    {
        if (vo == null)
        {
            return null;
        }
        if (record != null)
        {
            if (record.events == null)
            {
                record.events = new IntJsonMap<ActorPvpEventVO>();
            }
            ActorPvpEventVO old;
            if (vo.pvpEvent == null && record.events.TryGetValue(vo.eventId, out old))
            {
                vo.pvpEvent = old.pvpEvent;
            }
            record.events[vo.eventId] = vo;
        }
        DispatchChange();
        return vo;
    }
}
