/*
 * Dialog that shows a rules string, passed as the view data, in a DescriptionComponent added to
 * its scroll view's content at Init. The close button is wired in AddListener and cleared in
 * RemoveListener.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameRuleView : MiddleDialog
{
    public const string UI_RES_NAME = "CheckInRulePanel";

    private CheckInRuleView _viewModel;

    private Button _closeButton;
    private ScrollRect _scrollView;
    private DescriptionComponent _rulesComponent;
    

    public GameRuleView()
    {

    }

    public override void Init()
    {
        base.Init();
        InitComponent();
    }

    private void InitComponent()
    {
        _closeButton = uiComponents.buttons[0];
        _scrollView = uiComponents.scrollRects[0];
         _rulesComponent = _scrollView.content.gameObject.AddComponent<DescriptionComponent>();
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // Data that is not a string becomes null through the as cast and is passed on as the
        // description.
        string rule = data as string;
        UpdateLocal(rule);
    }

    private void UpdateLocal(string rule)
    {
         _rulesComponent.description = rule;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = Close;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
    }

}
