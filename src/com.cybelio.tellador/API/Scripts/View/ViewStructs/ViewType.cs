/// <summary>
/// The kind of a view: how ViewManager stacks it and what the back key does with it.
/// </summary>
public enum ViewType
{
    MODAL_WINDOW_UNKNOW,
    MODAL_WINDOW_SCENE,
    MODAL_WINDOW_FULL,
    MODAL_WINDOW_FULL_UNKNOWN,
    MODAL_WINDOW_TIPS,
    MODAL_DIALOG_SMALL,
    MODAL_DIALOG_MIDDLE,
    MODAL_DIALOG_BIG,
    MODAL_DIALOG_FULL
}
