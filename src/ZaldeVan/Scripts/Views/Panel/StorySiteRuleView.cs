/*
 * Shows whatever rule string it is given in a scroll view, using the CheckInRulePanel prefab.
 * RefreshData hands the string to the DescriptionComponent that Init added on the scroll content,
 * and AddListener wires the close button.
 */
using UnityEngine;
using UnityEngine.UI;

public class StorySiteRuleView : MiddleDialog
{
    public const string UI_RES_NAME = "CheckInRulePanel";

    private CheckInRuleView _viewModel;
    private Button _closeButton;
    private ScrollRect _scrollView;
    private DescriptionComponent _rulesComponent;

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
        // Data that is not a string becomes null, and that null is passed on as the description.
        string local = data as string;
        UpdateLocal(local);
    }

    #region Update Method

    private void UpdateLocal(string rule)
    {
        _rulesComponent.description = rule;
    }
    #endregion

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = Close;
    }
}
