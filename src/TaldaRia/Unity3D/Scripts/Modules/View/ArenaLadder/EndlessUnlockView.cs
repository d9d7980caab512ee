/*
 * Small dialog that tells the player the endless war mode has unlocked. Init sets the fixed
 * localized tip and button label, RefreshData shows the level passed in, and the OK button closes
 * the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndlessUnlockView : MiddleDialog
{
    public const string UI_RES_NAME = "EndlessWarUnlockPanel";
    

    private EndlessWarModel _viewModel;

    private UIText _unClockTipText;

    private UIText _okBtnLabel;

    private Button _okBtn;

    private UIText  _degreeText;

    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.endlessWarModel;
        InitCompnent();
    }

    public void InitCompnent()
    {
        _unClockTipText  = uiComponents.texts[0] as UIText;
        _okBtnLabel = uiComponents.texts[1] as UIText;
        _degreeText = uiComponents.texts[2] as UIText;
        _okBtn = uiComponents.buttons[0];

        // The tip and button texts are set once here and do not change between refreshes.
        _unClockTipText.text = APIGame.LOC_TEXT("ENDLESSWAR_TEXT_15");
        _okBtnLabel.text = APIGame.LOC_TEXT("BUTTON_011");
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // The data must be a boxed int; any other value throws here.
        int degree = (int)data;
        UpdateDegreeText(degree);
    }

    void UpdateDegreeText(int level)
    {
        _degreeText.text = level.ToString();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_okBtn).onClick = Close;
    }

    /// <summary>
    /// Logs the exit before the base dialog's own exit handling runs.
    /// </summary>
    public override void OnExit()
    {
        Debug.Log("EndlessUnlockView on exit ......");
        base.OnExit();
    }

    public override void Close(GameObject closeBtnGo = null)
    {
        Debug.Log("EndlessUnlockView close.......");
        base.Close(closeBtnGo);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_okBtn).onClick = null;
    }

}
