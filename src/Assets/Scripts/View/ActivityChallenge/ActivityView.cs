/*
 * Pages through the events handed over in RefreshData. RefreshData stores them and puts the index
 * back at 0, OnEnter draws that page, and each arrow click moves the index by one and redraws
 * through Refresh, which clamps the index and shows or hides the arrows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The board of the current game events (HeaderViewModel.OpenActivity, with the events and whether it is the
/// first showing after entering the game): one event at a time, its image and the time left, paged with
/// previous/next. Closing the first showing lets the entering sequence go on ("ActivityView_over").
/// </summary>
public class ActivityView : BigDialog
{
    public const string UI_RES_NAME = "ActivityPanel";

    private UIButton _closeBtn;
    private UIButton _prevBtn;
    private UIButton _nextBtn;
    private Image _eventImage;
    private UIText _timeText;
    private List<ActorEvent> _actorEvents;
    private bool _isFirst;
    private int _index;

    public override void Init()
    {
        base.Init();
        // The prefab's component order is fixed: buttons close, previous, next; then the one image
        // and the one text.
        _closeBtn = uiComponents.buttons[0] as UIButton;
        _prevBtn = uiComponents.buttons[1] as UIButton;
        _nextBtn = uiComponents.buttons[2] as UIButton;
        _eventImage = uiComponents.images[0];
        _timeText = uiComponents.texts[0] as UIText;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        var args = data as object[];
        // Anything other than an object[] gives no events and counts as not first.
        _actorEvents = args == null ? null : args[0] as List<ActorEvent>;
        // args[1] must be a boxed bool; any other value counts as false.
        _isFirst = args != null && args.Length > 1 && args[1] is bool && (bool)args[1];
        _index = 0;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Refresh();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeBtn).onClick = Close;
        UIEventTrigger.Get(_prevBtn).onClick = OnPrevClick;
        UIEventTrigger.Get(_nextBtn).onClick = OnNextClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeBtn).onClick = null;
        UIEventTrigger.Get(_prevBtn).onClick = null;
        UIEventTrigger.Get(_nextBtn).onClick = null;
    }

    public override void Close(GameObject closeBtnGo = null)
    {
        base.Close(closeBtnGo);
        if (_isFirst)
        {
            // Cleared before the dispatch, so a later Close sends ActivityView_over no more.
            _isFirst = false;
            superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "ActivityView_over");
        }
    }

    private void OnPrevClick(GameObject go)
    {
        _index--;
        Refresh();
    }

    private void OnNextClick(GameObject go)
    {
        _index++;
        Refresh();
    }

    private void Refresh()
    {
        var count = _actorEvents == null ? 0 : _actorEvents.Count;
        // Kept in 0..count-1, or 0 when empty. With 3 events, Next at index 2 makes 3, clamped
        // back to 2; Previous at 0 makes -1, clamped to 0.
        _index = Mathf.Clamp(_index, 0, Mathf.Max(count - 1, 0));
        _prevBtn.gameObject.SetActive(_index > 0);
        // With no events both arrows are hidden, since 0 > 0 and 0 < -1 are false.
        _nextBtn.gameObject.SetActive(_index < count - 1);
        if (count == 0)
        {
            // The image keeps whatever sprite it had.
            _timeText.text = string.Empty;
            return;
        }
        var vo = _actorEvents[_index].@event;
        UIUtils.SetSprite(_eventImage, vo.imageUrl);
        // Milliseconds left against the server clock.
        _timeText.text = TimeUtil.FormatCountdown(vo.endTime - TimeUtil.ServerMilliseconds);
    }
}
