/*
 * Gives a UI object click, long-click, down and up callbacks but implements no drag interfaces, so
 * drag events go on to a parent handler such as a ScrollRect. Get attaches or reuses the
 * component. Pointer down starts a one-second timer for onLongClick, pointer up cancels it, and a
 * long click that has fired suppresses the click that follows. Every callback is skipped while a
 * recorded Selectable is not interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIEventTriggerInScrollRect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler ,IPointerClickHandler {

    public delegate void VoidDelegate(GameObject go);
    private Selectable _selectable;

    public VoidDelegate onClick;
    public VoidDelegate onLongClick;
    private float _longClickTime = 1.0f;
    private bool _alreadyUseLongClick = false;

    public VoidDelegate onDown;
    public VoidDelegate onUp;
    public VoidDelegate onLongCancel;

    ///<summary>设置Selectabl的交互状态</summary>
    public void SetSelectable(Selectable selectable)
    {
        _selectable = selectable;
    }

    /// <summary>
    /// Returns null for null or for objects that are neither a GameObject nor a MonoBehaviour;
    /// otherwise returns the existing component or adds one, so repeated calls share the same
    /// callbacks.
    /// </summary>
    static public UIEventTriggerInScrollRect Get(UnityEngine.Object obj)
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

        UIEventTriggerInScrollRect listener = go.GetComponent<UIEventTriggerInScrollRect>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventTriggerInScrollRect>();
        }

        if (obj is Selectable)
        {
            listener.SetSelectable(obj as Selectable);
        }
        return listener;
    }

    private bool isCheckInteractable()
    {
        // True means blocked: a Selectable was recorded and is currently not interactable.
        return _selectable != null && !_selectable.interactable;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isCheckInteractable()) { return; }
        if (onClick != null && !_alreadyUseLongClick)
        {
            onClick(this.gameObject);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (isCheckInteractable()) { return; }
        _alreadyUseLongClick = false;
        if (onDown != null)
        {
            onDown(this.gameObject);
        }
        if (onLongClick != null)
        {
            // Invoke finds the method by name, so renaming longClickTrigger silently stops long
            // clicks. Only pointer up cancels it.
            this.Invoke("longClickTrigger", _longClickTime);
        }
    }
    public void longClickTrigger()
    {
        if (isCheckInteractable()) { return; }
        if (onLongClick != null)
        {
            onLongClick(this.gameObject);
            _alreadyUseLongClick = true;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (isCheckInteractable()) { return; }
        if (onUp != null)
        {
            onUp(this.gameObject);
        }

        if (onLongCancel != null)
        {
            onLongCancel(this.gameObject);
        }

        if (this.IsInvoking("longClickTrigger"))
        {
            this.CancelInvoke("longClickTrigger");
        }
    }
}
