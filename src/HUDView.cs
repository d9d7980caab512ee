/*
 * Modal tips view used as a loading overlay. OnEnter hides the content and turns it back on after
 * a SetTimeout delay of 1f, and RefreshData shows either the passed message or a default loading
 * text when data is null. The loading object is switched on in AddEffectToView and off in OnExit.
 * The static Show and Remove ask the view manager directly and keep no count.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDView : BaseView
{
    public const string UI_RES_NAME = "HUDPanel";

    private Image _content;
    private Text _text;
    private UIText _loadingText;
    private GameObject _animationPoint;
    private GameObject _loadingGameObject;
    private UIText[] _animationTexts;
    
    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_TIPS;
        _content = uiComponents.images[0];
        _text = uiComponents.texts[0];
        _loadingText = uiComponents.texts[1] as UIText;
        _loadingText.text = APIGame.LOC_TEXT("MAIN_LOADING_003");
        _animationPoint = uiComponents.objs[0];
        _loadingGameObject = uiComponents.objs[1];
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _content.gameObject.SetActive(false);
        Utils.SetTimeout(() =>
        {
            _content.gameObject.SetActive(true);
        }, 1f);
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _text.text = data == null ? APIGame.LOC_TEXT("MAIN_LOADING_003") : data.ToString();
    }

    public override void AddEffectToView()
    {
        base.AddEffectToView();
        _loadingGameObject.SetActive(true);
    }

    public override void OnExit()
    {
        base.OnExit();
        _loadingGameObject.SetActive(false);
    }

    public static void Show(string message = null)
    {
        APIGame.viewManager.ShowView<HUDView>(message);
    }

    public static void Remove()
    {
        APIGame.viewManager.HideView<HUDView>();
    }
}
