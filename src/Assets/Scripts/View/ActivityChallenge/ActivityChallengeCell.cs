/*
 * Fills a row of the event list and routes a tap on it. InitComponent must run before RefreshCell,
 * because it looks up the image and texts by fixed index in UIComponents (image 0 is the icon;
 * texts 0 to 2 are the name, time and credit) and hooks the click. RefreshCell stores the event
 * for the click handler, so a click before any refresh does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the event list (ActivityChallengeView): the event's icon, name, time left and the player's credit.
/// A click asks for the password of a password event, opens the event the player has joined, or its detail to join it.
/// </summary>
public class ActivityChallengeCell : TableViewCell
{
    private Image _iconImage;
    private UIText _nameText;
    private UIText _timeText;
    private UIText _creditText;
    private ActorPvpEventVO _actorPvpEventVO;

    public void InitComponent()
    {
        var uiComponents = GetComponent<UIComponents>();
        _iconImage = uiComponents.images[0];
        _nameText = uiComponents.texts[0] as UIText;
        _timeText = uiComponents.texts[1] as UIText;
        _creditText = uiComponents.texts[2] as UIText;
        UIEventTrigger.Get(gameObject).onClick = OnCellClick;
    }

    public void RefreshCell(ActorPvpEventVO vo)
    {
        _actorPvpEventVO = vo;
        var pvpEvent = vo.pvpEvent;
        _nameText.text = pvpEvent.name;
        if (pvpEvent.resource != null)
        {
            UIUtils.SetSprite(_iconImage, pvpEvent.resource.icon);
        }
        // The time text follows server time. An ended event shows a fixed localized text, one not
        // yet begun counts down to its start, and a running one counts down to its end.
        var now = TimeUtil.ServerMilliseconds;
        if (vo.endTime <= now)
        {
            _timeText.text = APIGame.LOC_TEXT("ACTIVITY_VIEW_018");
        }
        else if (vo.beginTime > now)
        {
            _timeText.text = APIGame.LOC_TEXT("GUILD_CHEST_STARTS_IN") + TimeUtil.FormatCountdown(vo.beginTime - now);
        }
        else
        {
            _timeText.text = TimeUtil.FormatCountdown(vo.endTime - now);
        }
        _creditText.text = APIGame.LOC_TEXT("ACTIVITY_VIEW_007", vo.credit);
    }

    private void OnCellClick(GameObject go)
    {
        if (_actorPvpEventVO == null)
        {
            return;
        }
        var viewModel = APIGame.viewModelManager.activityChallengeViewModel;
        var pvpEvent = _actorPvpEventVO.pvpEvent;
        // The order of these checks matters. A password event whose password has not been entered
        // always goes to the password view first, whatever its ticket, and the event id is set on
        // that view after ShowView opens it. Only after that does a joined event (ticketStatus not
        // 0) that is still running open the event view. Anything else, including an ended joined
        // event, shows the detail.
        if (viewModel.IsPasswordMode(pvpEvent.@params) && !viewModel.GetIsEnterpassword(_actorPvpEventVO.eventId))
        {
            APIGame.viewManager.ShowView<GiftCodeView>(viewModel.GetActivityChallengePassword(pvpEvent.@params));
            APIGame.viewManager.GetView<GiftCodeView>().SetEventId(_actorPvpEventVO.eventId);
        }
        else if (_actorPvpEventVO.ticketStatus != 0 && _actorPvpEventVO.endTime > TimeUtil.ServerMilliseconds)
        {
            APIGame.moduleManager.DispaterEventToModule("LoginModule", ModuleConstants.ActivityClassicChallengeView_show, _actorPvpEventVO);
        }
        else
        {
            APIGame.viewManager.ShowView<ActivityChallengeDetailView>(_actorPvpEventVO);
        }
    }
}
