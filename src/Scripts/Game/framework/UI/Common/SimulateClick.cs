using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 模拟点击: a click on a widget as the pointer would give it (a key of the keyboard or pad standing for the finger).
/// A widget takes the click when it is shown, enabled, on the screen, and no window of the stack is in front of it.
/// </summary>
public static class SimulateClick
{
    public static bool CanClick(GraphicRaycaster raycaster, Camera camera, Component target)
    {
        if (target == null || !target.gameObject.activeInHierarchy)
        {
            return false;
        }
        Selectable selectable = target as Selectable;
        if (selectable != null && (!selectable.IsActive() || !selectable.IsInteractable()))
        {
            return false;
        }
        if (raycaster != null && !IsUnder(target.transform, raycaster.transform))
        {
            return false;
        }
        Vector2 screen = RectTransformUtility.WorldToScreenPoint(camera, target.transform.position);
        if (screen.x < 0f || screen.y < 0f || screen.x > Screen.width || screen.y > Screen.height)
        {
            return false;
        }
        // A window of the stack covers the views behind it.
        BaseView owner = target.GetComponentInParent<BaseView>();
        BaseView top = APIGame.viewManager.GetStackTopView();
        return top == null || owner == null || owner == top || !top.gameObject.activeInHierarchy;
    }

    // The raycaster sees the widgets of its canvas only.
    private static bool IsUnder(Transform child, Transform parent)
    {
        for (Transform t = child; t != null; t = t.parent)
        {
            if (t == parent)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Presses, releases and clicks the widget (its handlers, as a pointer does) when it can take the click.
    /// </summary>
    public static bool Click(GraphicRaycaster raycaster, Camera camera, Component target)
    {
        if (!CanClick(raycaster, camera, target))
        {
            return false;
        }
        GameObject go = target.gameObject;
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.eligibleForClick = true;
        eventData.clickCount = 1;
        foreach (IPointerDownHandler handler in go.GetComponentsInChildren<IPointerDownHandler>(true))
        {
            if (((Component)handler).gameObject == go)
            {
                handler.OnPointerDown(eventData);
            }
        }
        foreach (IPointerUpHandler handler in go.GetComponentsInChildren<IPointerUpHandler>(true))
        {
            if (((Component)handler).gameObject == go)
            {
                handler.OnPointerUp(eventData);
            }
        }
        foreach (IPointerClickHandler handler in go.GetComponentsInChildren<IPointerClickHandler>(true))
        {
            if (((Component)handler).gameObject == go)
            {
                handler.OnPointerClick(eventData);
            }
        }
        return true;
    }
}
