/// <summary>
/// Gives the UITextStyle of a style type; UIText.styleFactory is one (null when the type has no style).
/// </summary>
public interface IGetUITextStyle
{
    UITextStyle GetStyle(UITextStyleType type);
}
