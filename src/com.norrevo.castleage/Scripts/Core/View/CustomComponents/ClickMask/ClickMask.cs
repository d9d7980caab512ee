/*
 * Records what the left mouse button did during a pointer hit and sends a matching SuperFunction
 * event from this object. The last ClickMask to run Awake becomes the static Instance. mouseState
 * stays set only until LateUpdate of the same frame, so readers see it only during the frame of
 * the hit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickMask : MonoBehaviour, superGraphicRaycast.IPointerHitHandler
{
    public const string GET_MOUSE_BUTTON_DOWN_EVENT = "getMouseButtonDownEvent";
    public const string GET_MOUSE_BUTTON_EVENT = "getMouseButtonEvent";
    public const string GET_MOUSE_BUTTON_UP_EVENT = "getMouseButtonUpEvent";

    public static ClickMask Instance { get; private set; }

    public enum MouseState
    {
        NULL,
        GET_MOUSE_BUTTON_DOWN,
        GET_MOUSE_BUTTON,
        GET_MOUSE_BUTTON_UP,
    };

    public MouseState mouseState { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void OnPointerHit(BaseEventData eventData)
    {
        // The order sets the precedence: a press frame counts as down, not held, and up is checked
        // only when the button is not held.
        if(Input.GetMouseButtonDown(0))
        {
            mouseState = MouseState.GET_MOUSE_BUTTON_DOWN;
            superFunction.SuperFunction.Instance.DispatchEvent(
                gameObject, GET_MOUSE_BUTTON_DOWN_EVENT);
        }
        else if(Input.GetMouseButton(0))
        {
            mouseState = MouseState.GET_MOUSE_BUTTON;
            superFunction.SuperFunction.Instance.DispatchEvent(
                gameObject, GET_MOUSE_BUTTON_EVENT);
        }
        else if(Input.GetMouseButtonUp(0))
        {
            mouseState = MouseState.GET_MOUSE_BUTTON_UP;
            superFunction.SuperFunction.Instance.DispatchEvent(
                gameObject, GET_MOUSE_BUTTON_UP_EVENT);
        }
    }

    /// <summary>
    /// LateUpdate runs after Update, so scripts that poll mouseState in Update still see the value
    /// for this frame before it goes back to NULL.
    /// </summary>
    void LateUpdate()
    {
        if(mouseState != MouseState.NULL)
        {
            mouseState = MouseState.NULL;
        }
    }
}
