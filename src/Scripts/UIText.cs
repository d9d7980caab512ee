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
        // styleFactory must be assigned before any UIText is enabled, because UpdateStyle calls it
        // without a null check.
        UpdateStyle();
    }

    private bool _fixChinese;

    /// <summary>
    /// 中文换行修正: a space breaks no line (spaces become no-break spaces), so Chinese text wraps by character.
    /// </summary>
    public bool fixChinese
    {
        get { return _fixChinese; }
        set
        {
            _fixChinese = value;
            // Only the current text is converted; turning the flag off does not bring back
            // ordinary spaces.
            if (value && base.text != null)
            {
                base.text = base.text.Replace(' ', '\u00A0');
            }
        }
    }

    /// <summary>
    /// 字号修正: the text shrinks to fit its box, never growing past its font size (languages with long words).
    /// </summary>
    public bool fontSizeFix
    {
        get { return resizeTextForBestFit; }
        set
        {
            resizeTextForBestFit = value;
            if (value)
            {
                // The max size is read from fontSize only when the flag is set; a later style
                // change of fontSize leaves it unchanged. The min is clamped so it never exceeds
                // the max, e.g. fontSize 20 with min 30 gives min 20.
                resizeTextMaxSize = fontSize;
                resizeTextMinSize = System.Math.Min(resizeTextMinSize, fontSize);
            }
        }
    }

    public override string text
    {
        get { return base.text; }
        set { base.text = _fixChinese && value != null ? value.Replace(' ', '\u00A0') : value; }
    }

    /// <summary>
    /// Fixes the font size where the channel and the language need it (UIUtils.SetFixFontSize).
    /// </summary>
    public void SetFixFontSize()
    {
        UIUtils.SetFixFontSize(this);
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
        // An unknown style type leaves font, color and effects as they are.
        if (style == null) return;

        var shadow = gameObject.GetComponent<Shadow>();
        if (shadow == null)
            shadow = gameObject.AddComponent<Shadow>();
        // Both the shadow and the outline take strokeColor, and a clear stroke color disables
        // both.
        shadow.enabled = style.strokeColor != Color.clear;
        shadow.effectColor = style.strokeColor;
        shadow.effectDistance = style.shadowEffectDistance;

        var strokeOutline = gameObject.GetComponent<Outline>();
        if (strokeOutline == null)
            strokeOutline = gameObject.AddComponent<Outline>();
        strokeOutline.enabled = style.strokeColor != Color.clear;
        strokeOutline.effectColor = style.strokeColor ;
        strokeOutline.effectDistance = style.strokeEffectDistance ;

        this.font = style.font;
        this.color = style.color;
        this.fontSize = style.fontSize;
    }
}
