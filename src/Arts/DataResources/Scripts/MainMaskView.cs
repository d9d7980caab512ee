/// <summary>
/// Show and Remove forward to the view manager to display this view, with an optional message, or
/// hide it; Init marks it MODAL_WINDOW_TIPS after base setup.
/// </summary>
public class MainMaskView : BaseView
{
    public const string UI_RES_NAME = "MainMaskPanel";

    public MainMaskView()
    {
    }

    public override void Init()
    {
        base.Init();
        base.viewParams.viewType = ViewType.MODAL_WINDOW_TIPS;
    }

    public static void Show(string message = null)
    {
        APIGame.viewManager.ShowView<MainMaskView>(message);
    }

    public static void Remove()
    {
        APIGame.viewManager.HideView<MainMaskView>();
    }
}
