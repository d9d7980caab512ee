/*
 * Shared modal window for alerts, confirmations and text input. The static Show or ShowEx stores a
 * callback and asks the view manager to open the window with a TipContent. OnEnter then shows or
 * hides each part from that data, and the button handlers close the window and report the pressed
 * button. The callbacks are static, so only one pending callback of each kind exists at a time,
 * and OnExitComplete clears both of them along with the data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 游戏小窗口（包括错误提示小窗口，获得物品提示小窗口，确认对话框等）
/// </summary>
public class SmallWindowView : SmallDialog
{
	public const string UI_RES_NAME = "SmallWindowPanel";

	private IconText _title;
	private IconText _content;
    protected Button _cancelBtn;
	protected Button _okBtn;
	protected Button _helpButton;
    

	protected IconText _cancelText;
    protected IconText _cancelIconText;
	protected IconText _okText;
	protected IconText _helpText;

    InputField _inputField;//输入框  

    /// <summary>
    /// Set in OnEnter from whether the tip has input text; it decides which callback the OK button
    /// uses.
    /// </summary>
    bool _bHaveInput;//是否有输入框  

    ScrollRect _scrollRect;

	/// <summary>
	/// Static, so a second Show before the first window closes overwrites the first callback.
	/// </summary>
	protected static Action<AlertDialog> _callback;
    protected static Action<AlertDialogData> _callbackEx;//带输入框的回调函数  

	public override void Init()
	{
		base.Init();
		InitComponents();
	}

	protected virtual void InitComponents()
	{
        // Text indices are content 0, title 1, cancel 2, OK 3 and help 4; button indices are
        // cancel 0, OK 1 and help 2.
        _content = uiComponents.texts[0] as IconText;
        _title = uiComponents.texts[1] as IconText;
        _cancelText = uiComponents.texts[2] as IconText;
        _okText = uiComponents.texts[3] as IconText;

        _helpText = uiComponents.texts[4] as IconText;

        _cancelBtn = uiComponents.buttons[0];
        _okBtn = uiComponents.buttons[1];
        _helpButton = uiComponents.buttons[2];

        _inputField = uiComponents.inputs[0];

        this._scrollRect = this.uiComponents.scrollRects[0];
	}

	/// <summary>
	/// 显示
	/// </summary>
	/// <param name="tipContent"></param>
	public static void Show(TipContent tipContent, Action<AlertDialog> callback = null)
	{
		SmallWindowView._callback = callback;
        APIGame.viewManager.ShowView<SmallWindowView>(tipContent);
	}

    /// <summary>
    /// Input dialogs report OK through this callback, while Cancel and Help still use the callback
    /// that Show stored.
    /// </summary>
    public static void ShowEx(TipContent tipContent, Action<AlertDialogData> callback = null)
    {
        SmallWindowView._callbackEx = callback;
        APIGame.viewManager.ShowView<SmallWindowView>(tipContent);
    }
  
	/// <summary>
	/// 添加事件
	/// </summary>
	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(this._okBtn).onClick = OnOKBtnClick;
		UIEventTrigger.Get(this._cancelBtn).onClick = OnCancelBtnClick;
		UIEventTrigger.Get(this._helpButton).onClick = OnHelpBtnClick;
	}

	/// <summary>
	/// 移除事件
	/// </summary>
	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(this._okBtn).onClick = null;
		UIEventTrigger.Get(this._cancelBtn).onClick = null;
	}

	/// <summary>
	/// 确定按钮事件（带输入框和不带输入框分开处理）
	/// </summary>
	/// <param name="go"></param>
	private void OnOKBtnClick(GameObject go)
    {
        // With an input field, the OK result carries the typed text. The callback is read into a
        // local before closing because OnExitComplete nulls the static fields.
        if (_bHaveInput)
        {
            Action<AlertDialogData> callback = _callbackEx;//即使后面为空但先行赋值，可以再提前回调  
            base.Close();//关闭  
            AlertDialogData dt = new AlertDialogData();//无参构造  
            dt._alertDialog = AlertDialog.OK;  
            dt._subjoinParameter = _inputField.text;  
            if (callback != null)  
            {  
                callback(dt);  
            }  
        }
        else
        {
            Action<AlertDialog> callback = _callback;//即使后面为空但先行赋值，可以再提前回调  
            base.Close();//关闭  

            if (callback != null)
            {
                callback(AlertDialog.OK);
            }
        }
	}

	private void OnCancelBtnClick(GameObject go)
	{
		// Cancel reports only through _callback, even for a window opened with ShowEx.
		Action<AlertDialog> callback = _callback;//即使后面为空但先行赋值，可以再提前回调
		base.Close();//关闭
		
		if(callback != null)
		{
			callback(AlertDialog.CANCEL);
		}
	}

    public void ForceClose()
    {
        // Calls base.Close directly because this class overrides Close with an empty body.
        base.Close();
    }

    private void OnHelpBtnClick(GameObject go)
    {
        // Help reports without closing the window, so the caller decides what happens next.
        if (_callback != null)
        {
            _callback(AlertDialog.HELP);
        }
    }

    public override void OnEnter()
	{
		BaseOnEnter();

		TipContent tip = this.data as TipContent;
		// Without a TipContent, only the base entry runs, and all parts keep their current state.
		if(tip == null)
		{ 
			return; 
		}

        //是否显示取消按钮  
        if (!string.IsNullOrEmpty(tip.cancelLabel))
        {
            this._cancelBtn.gameObject.SetActive(true);
            this._cancelText.text = tip.cancelLabel;
            this._cancelText.SetStyle(tip.cancelLabelStyle);
        }
        else
        {
            this._cancelBtn.gameObject.SetActive(false);
        }

        //是否显示帮助按钮  
        if (!string.IsNullOrEmpty(tip.helpLabel))
        {
            this._helpButton.gameObject.SetActive(true);
            this._helpText.text = tip.helpLabel;
            this._helpText.SetStyle(tip.helpLabelStyle);
        }
        else
        {
            this._helpButton.gameObject.SetActive(false);
        }


        //标题文字设置  
		if (!string.IsNullOrEmpty(tip.title))
		{
			this._title.gameObject.SetActive(true);
			this._title.text = tip.title;
			this._title.SetStyle(tip.titleStyle);
		}
		else
		{
            this._title.gameObject.SetActive(false);
		}
        //输入框  
        if (!string.IsNullOrEmpty(tip.inputText))
        {
            //将输入框的提示变为input框中文字  
            this._inputField.placeholder.GetComponent<UIText>().text = tip.inputText;
            this._inputField.gameObject.SetActive(true);
            _bHaveInput = true;
        }
        else
        {
            _bHaveInput = false;
            this._inputField.gameObject.SetActive(false);
        }

        // When vlGroup is null, the scroll content keeps its current padding, spacing and
        // alignment.
        if (tip.vlGroup != null)
        {
            VerticalLayoutGroup v1 = this._scrollRect.content.GetComponent<VerticalLayoutGroup>();
            v1.padding.top = tip.vlGroup.top;
            v1.spacing = tip.vlGroup.spacing;
            this._content.GetComponent<IconText>().alignment = tip.vlGroup.contentAlignment;
        }
        //内容文字  
        if (!string.IsNullOrEmpty(tip.content))
        {
            this._content.text = tip.content;
            this._content.gameObject.SetActive(true);
        }
        else
        {
            this._content.gameObject.SetActive(false);
        }
	
		// The OK button is never hidden here and is labelled even when okLabel is null.
		this._okText.text = tip.okLabel;

		this._content.SetStyle(tip.contentStyle);
		this._okText.SetStyle(tip.okLabelStyle);
    }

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
        // Clears both callbacks so that one window's handlers cannot fire for the next, because
        // Show sets only _callback and ShowEx sets only _callbackEx.
        SmallWindowView._callback = null;
        SmallWindowView._callbackEx = null;
        this.data = null;
        this._bHaveInput = false;
    }

	public override void Close(GameObject closeBtnGo = null)
	{
	}
}
