using UnityEngine;
using UnityEngine.UI;

public class UIText : Text
{
    public static IGetUITextStyle styleFactory { get; set; }

    [SerializeField]
    protected UITextStyleType _styleType;

    protected override void OnEnable()
    {
        base.OnEnable();
        UpdateStyle();
    }

    public virtual UITextStyleType StyleType
    {
        get
        {
            return _styleType;
        }
        set
        {
            _styleType = value;

            UpdateStyle();
        }
    }

    protected virtual void UpdateStyle()
    {
        var style = styleFactory.GetStyle(_styleType);
        if (style == null) return;

        var shadow = gameObject.GetComponent<Shadow>() ?? gameObject.AddComponent<Shadow>();
        shadow.enabled = style.strokeColor != Color.clear;
        shadow.effectColor = style.strokeColor;
        shadow.effectDistance = style.shadowEffectDistance;

        var strokeOutline = gameObject.GetComponent<Outline>() ?? gameObject.AddComponent<Outline>();
        strokeOutline.enabled = style.strokeColor != Color.clear;
        strokeOutline.effectColor = style.strokeColor ;
        strokeOutline.effectDistance = style.strokeEffectDistance ;

        this.font = style.font;
        this.color = style.color;
        this.fontSize = style.fontSize;
    }
}
