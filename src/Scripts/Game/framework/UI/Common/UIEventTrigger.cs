/*
 * Extends EventTrigger into a callback hub for UI objects: Get attaches or reuses the component,
 * and each pointer, drag, select and scroll override calls its delegate with the GameObject,
 * skipping everything while a recorded Selectable is not interactable. A bitmask from
 * SetEnabledEvents gates click, down, up and the three drag phases, while enter, exit, select and
 * scroll always pass. Down, up, exit and begin drag share flags and a timed Invoke, so a long
 * press fires onLongClick and suppresses the following click. A registered onDoubleClick delays
 * single clicks so that a double click is not also reported as two clicks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIEventTrigger : EventTrigger
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void TwoParamDelegate(GameObject go, PointerEventData data);

    private Selectable _selectable;

    public const int EventClick = 1;
    public const int EventBeginDrag = 2;
    public const int EventDragging = 4;
    public const int EventEndDrag = 8;
    public const int EventDown = 16;
    public const int EventUp = 32;
    /// <summary>
    /// These are powers of two so they combine with |; e.g. EventClick | EventDown is 17, and
    /// AllEvents is 63.
    /// </summary>
    public const int AllEvents = EventClick | EventBeginDrag | EventDragging | EventEndDrag | EventDown | EventUp;

    // The event bits by the names the guide (GuideManager) uses, in the same order: its drag step enables
    // DoubleClick | Press | Release, that is begin drag, dragging and end drag without the click.
    [System.Flags]
    public enum TriggerEvent { Click = EventClick, DoubleClick = EventBeginDrag, Press = EventDragging, Release = EventEndDrag, Drag = EventDown, Scroll = EventUp }

    public VoidDelegate onClick;
    public VoidDelegate onLongClick;
    private float _longClickTime = 1.0f;
    private bool _alreadyUseLongClick = false;
    private bool _alreadyDrag = false;
    private bool _isDoubleClick = false;

    public VoidDelegate onLongCancel;

    public VoidDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onUp;
    public VoidDelegate onSelect;
    public VoidDelegate onUpdateSelect;
    public VoidDelegate onDeselect;
    public VoidDelegate onDoubleClick;

    public TwoParamDelegate onDrag;
    public TwoParamDelegate onBeginDrag;
    public TwoParamDelegate onEndDrag;
    public TwoParamDelegate onScroll;
    public VoidDelegate onTips;


    /// <summary>
    /// Delay before a single click is reported when onDoubleClick is set, leaving room for a second
    /// click to cancel it.
    /// </summary>
    private float _clickIntervalTime = 0.2f;
    private int _enabledEvents = AllEvents;

    public string onClickSound = "common_click";

    ///<summary>设置Selectabl的交互状态</summary>
    public void SetSelectable(Selectable selectable)
    {
        _selectable = selectable;
    }

    /// <summary>
    /// Returns null for null or for non-GameObject, non-MonoBehaviour objects; otherwise reuses or
    /// adds the component and remembers obj when it is a Selectable.
    /// </summary>
    static public UIEventTrigger Get(UnityEngine.Object obj)
    {
        if (obj == null)
        {
            return null;
        }

        GameObject go = null;
        if (obj is GameObject)
        {
            go = obj as GameObject;
        }
        else if (obj is MonoBehaviour)
        {
            go = (obj as MonoBehaviour).gameObject;
        }
        else
        {
            return null;
        }

        UIEventTrigger listener = go.GetComponent<UIEventTrigger>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventTrigger>();
        }

        if (obj is Selectable)
        {
            listener.SetSelectable(obj as Selectable);
        }
        return listener;
    }

    private bool isCheckInteractable()
    {
        return _selectable != null && !_selectable.interactable;
    }

    /// <summary>
    /// Replaces the whole mask; bits left out make their handlers return at once, e.g. 32 leaves
    /// only pointer up working among the gated events.
    /// </summary>
    public void SetEnabledEvents(int events)
    {
        _enabledEvents = events;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (isCheckInteractable()) { return; }
        if ((_enabledEvents & UIEventTrigger.EventClick) == 0) { return; }
        // Without a double-click handler, the click sound and onClick fire immediately.
        if (onDoubleClick == null)
        {
            if (onClick != null && !_alreadyUseLongClick)
            {
                APIGame.audioManager.PlaySoundFx(onClickSound, onClickSound, false, 0f);
                onClick(this.gameObject);
            }
        }
        else
        {
            if (eventData.dragging) return;
            if (onClick != null && !_alreadyUseLongClick)
            {
                // Trace: a first click (clickCount 1) clears the flag and schedules OnceClick at
                // +0.2 s. A second click with clickCount 2 schedules another OnceClick and then
                // sets the flag, so both OnceClick calls skip and only DoubleClick runs. If the
                // second click comes after 0.2 s, onClick has already fired, and onDoubleClick
                // fires as well.
                _isDoubleClick = false;
                APIGame.audioManager.PlaySoundFx(onClickSound, onClickSound, false, 0f);
                this.Invoke("OnceClick", _clickIntervalTime);
            }
            if (eventData.clickCount == 2)
            {
                _isDoubleClick = true;
                this.Invoke("DoubleClick", 0);
            }
        }
    }
    private void OnceClick()
    {
        if (isCheckInteractable()) { return; }
        if (onClick != null && !_alreadyUseLongClick && !_isDoubleClick)
        {
            onClick(this.gameObject);
        }
        else
        {
            return;
        }
    }
    private void DoubleClick()
    {
        if (isCheckInteractable()) { return; }
        if (onDoubleClick != null && !_alreadyUseLongClick && _isDoubleClick)
        {
            onDoubleClick(this.gameObject);
        }
    }
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (isCheckInteractable()) { return; }
        // When EventDown is masked off, the long-click and drag flags are not reset for this
        // press.
        if ((_enabledEvents & UIEventTrigger.EventDown) == 0) { return; }
        _alreadyUseLongClick = false;
        _alreadyDrag = false;
        if (onDown != null)
        {
            onDown(this.gameObject);
        }
        if (onLongClick != null)
        {
            // Invoke finds the method by name, so renaming longClickTrigger stops long clicks;
            // pointer up and pointer exit cancel it.
            this.Invoke("longClickTrigger", _longClickTime);
        }

        if (onTips != null)
        {
            onTips(this.gameObject);
        }
    }
    public void longClickTrigger()
    {
        if (isCheckInteractable()) { return; }
        // A drag that began after pointer down blocks the long click; _alreadyDrag is set only
        // when begin drag is enabled.
        if (onLongClick != null && !_alreadyDrag)
        {
            onLongClick(this.gameObject);
            _alreadyUseLongClick = true;
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (isCheckInteractable()) { return; }
        if (onEnter != null)
        {
            onEnter(this.gameObject);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (isCheckInteractable()) { return; }
        // Masking off EventUp also skips the long-click cancel and the tips removal below.
        if ((_enabledEvents & UIEventTrigger.EventUp) == 0) { return; }
        if (onUp != null)
        {
            onUp(this.gameObject);
        }
        // onLongCancel runs on every pointer up, whether or not a long click fired.
        if (onLongCancel != null)
        {
            onLongCancel(this.gameObject);
        }
        if (this.IsInvoking("longClickTrigger"))
        {
            this.CancelInvoke("longClickTrigger");
        }

        // Pairs with onTips on pointer down: the tips are removed through the tips manager, not
        // through the delegate.
        if (onTips != null)
        {
            APIGame.tipsManager.RemoveClickTips();
        }
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        if (isCheckInteractable()) { return; }
        if (onExit != null)
        {
            onExit(this.gameObject);
        }

        // Leaving the object before the one-second timer ends cancels the pending long click.
        if (this.IsInvoking("longClickTrigger"))
        {
            this.CancelInvoke("longClickTrigger");
        }
    }

    public override void OnUpdateSelected(BaseEventData eventData)
    {
        if (isCheckInteractable()) { return; }
        if (onUpdateSelect != null)
        {
            onUpdateSelect(this.gameObject);
        }
    }
    public override void OnSelect(BaseEventData eventData)
    {
        if (isCheckInteractable()) { return; }
        if (onSelect != null)
        {
            onSelect(this.gameObject);
        }
    }
    public override void OnDeselect(BaseEventData eventData)
    {
        if (isCheckInteractable()) { return; }
        if (onDeselect != null)
        {
            onDeselect(this.gameObject);
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (isCheckInteractable()) { return; }
        if ((_enabledEvents & UIEventTrigger.EventBeginDrag) == 0) { return; }
        // Read by longClickTrigger so that a press which turns into a drag gives no long click; it
        // is reset on pointer down.
        _alreadyDrag = true;

        if (onBeginDrag != null)
        {
            onBeginDrag(this.gameObject, eventData);
        }
    }
    public override void OnDrag(PointerEventData eventData)
    {
        if (isCheckInteractable()) { return; }
        if ((_enabledEvents & UIEventTrigger.EventDragging) == 0) { return; }
        if (onDrag != null)
        {
            onDrag(this.gameObject, eventData);
        }
    }
    public override void OnEndDrag(PointerEventData eventData)
    {
        if (isCheckInteractable()) { return; }
        if ((_enabledEvents & UIEventTrigger.EventEndDrag) == 0) { return; }
        if (onEndDrag != null)
        {
            onEndDrag(this.gameObject, eventData);
        }
    }

    public override void OnScroll(PointerEventData eventData)
    {
        if (isCheckInteractable()) { return; }
        if (onScroll != null)
        {
            onScroll(this.gameObject, eventData);
        }
    }

}
