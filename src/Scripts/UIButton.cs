/*
 * Enlarges a UI button while a pointer presses it and restores its scale on release. Pointer down
 * saves the local scale and multiplies it by touchedScale. Pointer up restores the saved scale
 * only if the scale still equals the pressed value, so a scale set by other code in between is
 * kept.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIButton : Button
{
    private Vector3 _presetScale = Vector2.one;
    private Vector3 _downScale = Vector2.one;

    public bool ignoreTouchedScale { get; set; }
    public float touchedScale { get; set; }

    protected override void Awake()
    {
        base.Awake();

        // Turns off the built-in Button transition, leaving the scale change as the press
        // feedback.
        transition = Transition.None;
        // With the default of 1.1, a scale of (1,1,1) grows to (1.1,1.1,1.1) while pressed.
        touchedScale = 1.1f;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        if (!ignoreTouchedScale && interactable)
        {
            _presetScale = gameObject.transform.localScale;
            _downScale = gameObject.transform.localScale * touchedScale;
            gameObject.transform.localScale = _downScale;
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        if (!ignoreTouchedScale && interactable && gameObject.transform.localScale == _downScale)
        {
            gameObject.transform.localScale = _presetScale;
        }
    }
}
