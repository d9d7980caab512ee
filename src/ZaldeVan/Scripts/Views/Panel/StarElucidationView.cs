/*
 * Shows the localized elite-instance star rules in a front-canvas dialog with a scroll view and
 * closes it on its button. Init switches the container type, binds the close button and scroll
 * view, and assigns the rule text once, so the RefreshData, OnEnter and OnEnterComplete overrides
 * only defer to the base class. AddListener attaches the close handler and RemoveListener detaches
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarElucidationView : MiddleDialog
{
    public const string UI_RES_NAME = "StarElucidationPanel";

    private Button _closeButton;
    private GameObject _elucidationScrollView;
    private DescriptionComponent _rulesComponent;
    
    public override void Init()
    {
        base.Init();
        viewParams.viewContainerType = ViewContainerType.FRONTUICANVAS;
        InitComponents();
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
    }

    #region ListenerHandler
    public override void AddListener()
    {
        UIEventTrigger.Get(_closeButton).onClick = OnCloseButtonClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(_closeButton).onClick = null;
    }
    #endregion

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
    }

    private void InitComponents()
    {
        _closeButton = uiComponents.buttons[0];
        _elucidationScrollView = uiComponents.objs[0];
        _rulesComponent = _elucidationScrollView.GetComponent<ScrollRect>().content.gameObject.AddComponent<DescriptionComponent>();
        // The rules text never changes, so it is set once at init rather than on each refresh.
        _rulesComponent.description = APIGame.LOC_TEXT_N("RULES_ELITE_INSTANCE_STAR");
    }

    private void OnCloseButtonClick(GameObject obj)
    {
        Close(null);
    }
}
