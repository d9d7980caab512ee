/*
 * Attached to a UI object during a guide step, it forwards selected pointer events to
 * GuideManager.eventGo as guide events. The enabledEvents bitmask decides which of click, begin
 * drag, drag and end drag are reported.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using superFunction;


public class GuideClickScript : MonoBehaviour, IPointerClickHandler,IBeginDragHandler,IDragHandler,IEndDragHandler,IDropHandler
{

    public const int EventClick = 1;
    public const int EventBeginDrag = 2;
    public const int EventDragging = 4;
    public const int EventEndDrag = 8;
    /// <summary>
    /// Flags combine with bitwise OR; for example, 9 (1 | 8) reports clicks and end drags only.
    /// </summary>
    public int enabledEvents = 0; //1-click 2-begin drag 4-dragging 8-enddrag;
    public Func<bool> checkAvailable = null;


    public void OnPointerClick(PointerEventData eventData)
    {
        if ((enabledEvents & EventClick) == 0) return;
        SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "uiClickEvent");
        // Only this component is removed after the first reported click, so the click is reported
        // once while the GameObject stays.
        Destroy(this);
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        if ((enabledEvents & EventBeginDrag) == 0) return;
        SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "uiBeginDragEvent");
    }
    public void OnDrag(PointerEventData eventData)
    {
        if ((enabledEvents & EventDragging) == 0) return;
        SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "uiDraggingEvent");
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        if ((enabledEvents & EventEndDrag) == 0) return;
        // End drag is reported only when checkAvailable is set and returns true; with a null check
        // it is never sent.
        if (checkAvailable != null && checkAvailable() == true)
        {
            SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "uiEndDragEvent");
        }
    }

    
    public void OnDrop(PointerEventData eventData)
    {
    }
}
