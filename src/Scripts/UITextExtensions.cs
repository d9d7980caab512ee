using UnityEngine.UI;

/// <summary>
/// Text styles by UITextStyleType on any Text.
/// </summary>
public static class UITextExtensions
{
    /// <summary>
    /// A UIText takes the style as its StyleType (and restyles itself); another Text takes the font, colour
    /// and size of the style from UIText.styleFactory.
    /// </summary>
    public static void SetStyle(this Text text, UITextStyleType styleType)
    {
        if (text == null)
        {
            return;
        }
        UIText uiText = text as UIText;
        if (uiText != null)
        {
            uiText.StyleType = styleType;
            return;
        }
        if (UIText.styleFactory == null)
        {
            return;
        }
        UITextStyle style = UIText.styleFactory.GetStyle(styleType);
        if (style == null)
        {
            return;
        }
        text.font = style.font;
        text.color = style.color;
        text.fontSize = style.fontSize;
    }
}
