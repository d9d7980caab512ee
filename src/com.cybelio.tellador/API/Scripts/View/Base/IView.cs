/// <summary>
/// The life of a view as ViewManager drives it (BaseView implements it).
/// </summary>
public interface IView
{
    void Init();

    void RefreshData(object data);

    void Show();

    void Hide();

    void OnEnter();

    void OnEnterComplete();

    void OnExit();

    void OnExitComplete();

    void OnBackKeyHandler();
}
