/*
 * Holds one text look that UIText.UpdateStyle applies: font, size, color, and a stroke color with
 * offsets for the outline and the shadow. Its values are set only through the three constructors.
 */
using UnityEngine;

[System.Serializable]
public class UITextStyle
{
    /// <summary>
    /// The constructor without a font reads this once, so it must be assigned before such styles
    /// are built; reassigning it later leaves existing styles unchanged.
    /// </summary>
    public static Font defaultFont;

    public UITextStyle(int fontSize, Color color, Color strokeColor, Vector2 strokeEffectDistance, Vector2 shadowEffectDistance)
    {
        font = defaultFont;
        this.fontSize = fontSize;
        this.color = color;
        this.strokeColor = strokeColor;
        this.strokeEffectDistance = strokeEffectDistance;
        this.shadowEffectDistance = shadowEffectDistance;
    }

    public UITextStyle(Font font, int fontSize, Color color, Color strokeColor, Vector2 strokeEffectDistance, Vector2 shadowEffectDistance)
    {
        this.font = font;
        this.fontSize = fontSize;
        this.color = color;
        this.strokeColor = strokeColor;
        this.strokeEffectDistance = strokeEffectDistance;
        this.shadowEffectDistance = shadowEffectDistance;
    }

    /// <summary>
    /// Copies every other value from the given style, so a size-24 style copied with 18 keeps its
    /// font and colors at size 18.
    /// </summary>
    public UITextStyle(UITextStyle style, int fontSize)
    {
        this.fontSize = fontSize;
        font = style.font;
        color = style.color;
        strokeColor = style.strokeColor;
        strokeEffectDistance = style.strokeEffectDistance;
        shadowEffectDistance = style.shadowEffectDistance;
    }

    public Font font { get; private set; }
    public int fontSize { get; private set; }
    public Color color { get; private set; }
    public Color strokeColor { get; private set; }
    public Vector2 strokeEffectDistance { get; private set; }
    public Vector2 shadowEffectDistance { get; private set; }
}
