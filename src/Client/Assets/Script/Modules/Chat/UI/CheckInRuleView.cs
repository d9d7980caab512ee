/*
 * Dialog that shows a rule text in a scrollable panel. Init finds the close button, scroll view
 * and label, and adds a DescriptionComponent to the scroll content; RefreshData then passes the
 * string it receives into that component. Init must run before RefreshData, because the component
 * only exists afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckInRuleView : MiddleDialog
{
    public const string UI_RES_NAME = "CheckInRulePanel";

    private Button _closeButton;
    private ScrollRect _scrollView;
    private DescriptionComponent _rulesComponent;

    private UIText _roleUiText;

    public override void Init()
    {
        base.Init();
        InitComponent();
        _roleUiText.text = APIGame.LOC_TEXT("ENDLESSWAR_TEXT_09");
    }

    private void InitComponent()
    {
        _closeButton = uiComponents.buttons[0];
        _scrollView = uiComponents.scrollRects[0];
        _roleUiText = uiComponents.texts[1] as UIText;

        _rulesComponent = _scrollView.content.gameObject.AddComponent<DescriptionComponent>();
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // Any non-string data becomes null here and is passed on as the description.
        string rule = data as string;

        this.UpdateLocal(rule);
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
}
