/*
 * Confirmation dialog with an OK button, optional cancel and help buttons and a toggle, laid out
 * from a TipContent. The static Show stores the result callback and the toggle callback in static
 * fields before asking the view manager to display the view, so the latest Show call decides both
 * for every instance. OK and cancel close the dialog and then report the choice, help reports
 * without closing, and the toggle reports its state. OnExitComplete clears the result callback and
 * the data.
 */
using System;
using UnityEngine.UI;

public class MisoperationSmallWindowView : SmallDialog
{
	public const string UI_RES_NAME = "MisoperationSmallWindowPanel";

    private UIText _nextNotShow;
    private UIText _content;
    protected Button _cancelBtn;
    protected Button _okBtn;
    protected Button _helpButton;

    protected IconText _cancelText;
    protected IconText _cancelIconText;
    protected IconText _okText;
    protected IconText _helpText;

    /// <summary>
    /// Static and shared by all instances; set by Show and cleared in OnExitComplete.
    /// </summary>
    protected static Action<AlertDialog> _callback;
    protected static Action<bool> _misoperationToggleCallback;
    private Toggle _misoperationToggle;

    public override void Init()
    {
        base.Init();
        InitComponents();
    }

    protected virtual void InitComponents()
    {
        _content = uiComponents.texts[0] as UIText;
		_nextNotShow = uiComponents.texts[1] as UIText;
		_nextNotShow.text = APIGame.LOC_TEXT("COMBAT_WARNING_002");
        _cancelText = uiComponents.texts[2] as IconText;
        _okText = uiComponents.texts[3] as IconText;
        _helpText = uiComponents.texts[4] as IconText;
        _cancelBtn = uiComponents.buttons[0];
        _okBtn = uiComponents.buttons[1];
        _helpButton = uiComponents.buttons[2];
        _misoperationToggle = uiComponents.toggles[0];
    }

    public static void Show(TipContent tipContent, Action<AlertDialog> callback = null, Action<bool> toggleCallback = null)
    {
        _callback = callback;
        _misoperationToggleCallback = toggleCallback;
        APIGame.viewManager.ShowView<MisoperationSmallWindowView>(tipContent);
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_okBtn).onClick = OnOKBtnClick;
        UIEventTrigger.Get(_cancelBtn).onClick = OnCancelBtnClick;
        UIEventTrigger.Get(_helpButton).onClick = OnHelpBtnClick;
        UIEventTrigger.Get(_misoperationToggle).onClick = OnToggleClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_okBtn).onClick = null;
        UIEventTrigger.Get(_cancelBtn).onClick = null;
        UIEventTrigger.Get(_misoperationToggle).onClick = null;
    }

    /// <summary>
    /// The callback is copied to a local before base.Close so it still runs even if closing reaches
    /// OnExitComplete, which nulls _callback, before returning.
    /// </summary>
    private void OnOKBtnClick(UnityEngine.GameObject go)
	{
        Action<AlertDialog> tempCallback = _callback;
		base.Close();
        if (tempCallback != null)
        {
            tempCallback(AlertDialog.OK);
        }
	}

	void OnCancelBtnClick(UnityEngine.GameObject go)
    {
        Action<AlertDialog> tempCallback = _callback;
		base.Close();
		if (tempCallback != null)
        {
			tempCallback(AlertDialog.CANCEL);
        }
    }

    /// <summary>
    /// Because Close is overridden to do nothing, this is how outside code closes the dialog
    /// without firing a callback.
    /// </summary>
    public void ForceClose()
    {
        base.Close();
    }

    /// <summary>
    /// Reports HELP through the same callback but leaves the dialog open, so the callback can
    /// receive HELP several times before OK or CANCEL.
    /// </summary>
    private void OnHelpBtnClick(UnityEngine.GameObject go)
    {
        if (_callback != null)
        {
            _callback(AlertDialog.HELP);
        }
    }

    private void OnToggleClick(UnityEngine.GameObject obj)
    {
        if (_misoperationToggleCallback != null)
        {
            _misoperationToggleCallback(_misoperationToggle.isOn);
        }
    }

    /// <summary>
    /// Null or empty cancel and help labels hide their buttons. The tips text replaces the default
    /// set in InitComponents, and the toggle starts off on each entry. Data that is not a
    /// TipContent leaves the previous layout.
    /// </summary>
    public override void OnEnter()
    {
		BaseOnEnter();
        var tipConten = data as TipContent;
        if (tipConten == null)
            return;
        if(!string.IsNullOrEmpty(tipConten.cancelLabel))
        {
            _cancelBtn.gameObject.SetActive(true);
            _cancelText.text = tipConten.cancelLabel;
            _cancelText.SetStyle(tipConten.cancelLabelStyle);
        } else
        {
            _cancelBtn.gameObject.SetActive(false);
        }
        if(!string.IsNullOrEmpty(tipConten.helpLabel))
        {
            _helpButton.gameObject.SetActive(true);
            _helpText.text = tipConten.helpLabel;
            _helpText.SetStyle(tipConten.helpLabelStyle);
        }
        else
        {
            _helpButton.gameObject.SetActive(false);
        }
        _nextNotShow.text = tipConten.tipsText;
        _content.text = tipConten.content;
        _okText.text = tipConten.okLabel;
        _content.SetStyle(tipConten.contentStyle);
        _okText.SetStyle(tipConten.okLabelStyle);
        _misoperationToggle.isOn = false;
        
    }

    /// <summary>
    /// Lets subclasses that override OnEnter still reach SmallDialog's OnEnter without running this
    /// class's layout code.
    /// </summary>
    protected void BaseOnEnter()
    {
        base.OnEnter();
    }

    public override void OnExit()
	{
        base.OnExit();
    }

    public override void OnExitComplete()
    {
        base.OnExitComplete();

        _callback = null;
        data = null;
    }

    /// <summary>
    /// Empty, so the inherited close path does nothing; OK, cancel and ForceClose call base.Close
    /// directly.
    /// </summary>
    public override void Close(UnityEngine.GameObject closeBtnGo = null)
    {
    }

    /// <summary>
    /// Shows the dialog for the auto chess ready warning only while that warning is on. It ignores
    /// the OK result, and any toggle click turns the warning off whatever the toggle's state.
    /// </summary>
    void Template()
    {
        if (GameUtil.IsOpenAutoChessReadyWarning())
        {
            string okLabel = APIGame.LOC_TEXT_N("BUTTON_007");
            string cancelLabel = APIGame.LOC_TEXT_N("BUTTON_011");
            string content = APIGame.LOC_TEXT("AUTOCHESS_17");
            string tipsText = APIGame.LOC_TEXT("AUTOCHESS_19");
            TipContent tip = TipContent.CreateMissoperationTip(content, tipsText, cancelLabel, okLabel).SetTextStyle(UITextStyleType.BattleTipDefeat);

            MisoperationSmallWindowView.Show(tip,
             (type) =>
             {
                 if (type == AlertDialog.OK)
                {
                 }
             },
             (toggleData) =>
             {
                 GameUtil.OpenAutoChessReadyWarning(false);
             });
        }
       
    }
}
