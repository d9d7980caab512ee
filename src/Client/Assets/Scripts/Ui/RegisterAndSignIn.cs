/*
 * A sign-in and registration dialog with two panels, only one visible at a time. UpdateViewState
 * switches panels and rebinds the shared input fields to the visible panel's inputs, clearing
 * them. The button handlers trim the input, validate it through the login view model and call
 * GameService.Login or GameService.Register. A successful response closes the dialog and, through
 * LoginResultHandler, calls the four-string callback passed in as the view's data with user id,
 * session id, user name and password.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary> 
/// 登录、注册界面
/// </summary>
public class RegisterAndSignInView : BigDialog
{
    public const string UI_RES_NAME = "RegisterAndSignInPanel";

    enum ViewState
    {
        Register,
        SignIn
    }

    InputField _userNameInput;
    InputField _passwordInput;
    InputField _password2Input;

    UIComponents _registerPanel;
    Button _registerCancelBtn, _registerRegisterBtn, _signInRegisterBtn, _signInSignInBtn;
    UIComponents _signInPanel;

    Text _registerText;
    Text _cancelText;
    Text _signInRegisterText;
    Text _signInSignInText;

    private ViewState _viewState;

    LoginViewModel _viewModel;

    #region 初始化
    public override void Init()
    {
        base.Init();
        InitCompnent();

        // The panels must be looked up first, since UpdateViewState toggles them and reads their
        // inputs.
        UpdateViewState(ViewState.SignIn);

        _viewModel = APIGame.viewModelManager.loginViewModel;
    }

    void InitCompnent()
    {
        _registerPanel = uiComponents.objs[0].GetComponent<UIComponents>();
        _signInPanel = uiComponents.objs[1].GetComponent<UIComponents>();
        _registerCancelBtn = _registerPanel.buttons[0];
        _registerRegisterBtn = _registerPanel.buttons[1];
        _signInRegisterBtn = _signInPanel.buttons[0];
        _signInSignInBtn = _signInPanel.buttons[1];

        _cancelText = _registerPanel.texts[1];
        // Button captions are set once here; only the input placeholders are refreshed on each
        // panel switch.
        _cancelText.text = APIGame.LOC_TEXT("BUTTON_007");
        _registerText = _registerPanel.texts[2];
        _registerText.text = APIGame.LOC_TEXT("BUTTON_024");
        _signInRegisterText = _signInPanel.texts[1];
        _signInRegisterText.text = APIGame.LOC_TEXT("BUTTON_024");
        _signInSignInText = _signInPanel.texts[2];
        _signInSignInText.text = APIGame.LOC_TEXT("BUTTON_025");
    }
    #endregion


    #region AddListener
    public override void AddListener()
    {
        base.AddListener();
        // Handlers are set by assignment, so this replaces any earlier handler, and RemoveListener
        // clears each one with null.
        UIEventTrigger.Get(_registerCancelBtn).onClick = OnRegisterCancelClick;
        UIEventTrigger.Get(_registerRegisterBtn).onClick = OnRegisterRegisterClick;
        UIEventTrigger.Get(_signInRegisterBtn).onClick = OnSignRegisterClicke;
        UIEventTrigger.Get(_signInSignInBtn).onClick = OnSignInSignInClick;
    }
    #endregion

    #region RemoveListener
    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_registerCancelBtn).onClick = null;
        UIEventTrigger.Get(_registerRegisterBtn).onClick = null;
        UIEventTrigger.Get(_signInRegisterBtn).onClick = null;
        UIEventTrigger.Get(_signInSignInBtn).onClick = null;
    }
    #endregion


    #region OnEnter
    public override void OnEnter()
    {
        base.OnEnter();
        // Every entry starts on the sign-in panel with empty fields, whichever panel was showing
        // when the dialog last closed.
        UpdateViewState(ViewState.SignIn);
    }
    #endregion

    #region UpdateViewState
    private void UpdateViewState(ViewState state)
    {
        _viewState = state;

        _registerPanel.gameObject.SetActive(_viewState == ViewState.Register);
        _signInPanel.gameObject.SetActive(_viewState == ViewState.SignIn);

        // The input fields are rebound here, so the click handlers read the visible panel.
        // _password2Input is only rebound in register mode, and only the register panel's button
        // reads it.
        if (_viewState == ViewState.Register)
        {
            _userNameInput = _registerPanel.inputs[0];
            _passwordInput = _registerPanel.inputs[1];
            _password2Input = _registerPanel.inputs[2];

            _userNameInput.placeholder.GetComponent<Text>().text = APIGame.LOC_TEXT("REGISTER_PLACEHOLDER_001");
            _passwordInput.placeholder.GetComponent<Text>().text = APIGame.LOC_TEXT("REGISTER_PLACEHOLDER_002");
            _password2Input.placeholder.GetComponent<Text>().text = APIGame.LOC_TEXT("REGISTER_PLACEHOLDER_003");

            // Switching panels always clears anything already typed.
            _userNameInput.text = string.Empty;
            _passwordInput.text = string.Empty;
            _password2Input.text = string.Empty;
        }
        else
        {
            _userNameInput = _signInPanel.inputs[0];
            _passwordInput = _signInPanel.inputs[1];

            _userNameInput.placeholder.GetComponent<Text>().text = APIGame.LOC_TEXT("REGISTER_PLACEHOLDER_001");
            _passwordInput.placeholder.GetComponent<Text>().text = APIGame.LOC_TEXT("REGISTER_PLACEHOLDER_002");

            _userNameInput.text = string.Empty;
            _passwordInput.text = string.Empty;
        }
    }
    #endregion


    #region 按钮点击事件
    /// <summary>
    /// Left empty, so the base close action does nothing. The dialog is closed only by base.Close
    /// after a successful login or registration.
    /// </summary>
    public override void Close(GameObject go)
    {
    }

    void OnRegisterCancelClick(GameObject go)
    {
        UpdateViewState(ViewState.SignIn);
    }

    void OnRegisterRegisterClick(GameObject go)
    {
        // Whitespace at both ends is trimmed before checking and sending.
        string username = _userNameInput.text.Trim();
        string password1 = _passwordInput.text.Trim();
        string password2 = _password2Input.text.Trim();

        CheckResult result = _viewModel.CheckUserName(username);
        // The user name and password checks are merged with CheckResult's + operator. The combined
        // success flag decides between registering and a 2-second alert toast with the combined
        // message.
        result += _viewModel.CheckPassword(password1, password2);

        if (result.success)
        {
            Register(username, password1);
        }
        else
        {
            Toast.Show(result.message, 2f, UITextStyleType.TIP_ALERT);
        }
    }

    void OnSignRegisterClicke(GameObject go)
    {
        UpdateViewState(ViewState.Register);
    }

    void OnSignInSignInClick(GameObject go)
    {
        string username = _userNameInput.text.Trim();
        string password = _passwordInput.text.Trim();

        CheckResult result = _viewModel.CheckUserName(username);
        // Sign-in passes null as the confirmation password, since this panel has a single password
        // field.
        result += _viewModel.CheckPassword(password, null);

        if (result.success)
        {
            Login(username, password);
        }
        else
        {
            Toast.Show(result.message, 2f, UITextStyleType.TIP_ALERT);
        }
    }
    #endregion


    #region 登录登出逻辑
    void LoginResultHandler(CheckResult result, SiteUser siteUser, string _username, string _password)
    {
        Log.Debug("LoginResultHandler:", result);

        // A failed result stops here with only the debug log; only success reaches the caller's
        // callback.
        if (result.success)
        {
            // The view's data must be an Action<string, string, string, string>. It receives user
            // id, session id, user name and password in that order.
            var _callback = data as Action<string, string, string, string>;
            _callback(siteUser.userid, siteUser.sessionId, _username, _password);
        }
    }

    private void Login(string userName, string password)
    {
        // The HUD stays up while the request is pending. It is removed first in the response
        // handler, on both success and failure.
        HUDView.Show();
        GameService.Login(userName, password, delegate (ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                // Calls the base Close directly because this class's own Close override does
                // nothing.
                base.Close(null);
                SiteUser siteUser = response.message as SiteUser;
                LoginResultHandler(CheckResult.SUCCESS, siteUser, userName, password);
            }
            else
            {
                LoginResultHandler(CheckResult.FAIL(response.error.errorMessage), null, userName, password);
            }
        });
    }

    void Register(string userName, string password)
    {
        HUDView.Show();
        GameService.Register(userName, password, delegate (ServiceResponse response)
        {
			HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                base.Close(null);
		
				// After a successful registration, a tip with OK and cancel choices is shown. Each
				// branch below ends by reporting success to LoginResultHandler with the SiteUser
				// from this same response.
				TipContent tipContent = TipContent.CreateTodoTip(APIGame.LOC_TEXT("CAPTURE_SCREEN_0"), APIGame.LOC_TEXT("BUTTON_006"), APIGame.LOC_TEXT("BUTTON_007"));
				SmallWindowView.Show(tipContent, delegate(AlertDialog type){
					if(type == AlertDialog.OK)
					{
                        Action<int> onPermission = delegate (int _state)
                        {
                            if (_state == 0)
                            {
                                Action _callback = delegate ()
                                {
                                    SiteUser siteUser = response.message as SiteUser;
                                    LoginResultHandler(CheckResult.SUCCESS, siteUser, userName, password);
                                };
                                APIGame.viewManager.ShowView<CaptureScreenView>(Tuple.Create<string, string, Action>(userName, password, _callback));
                            }
                            else
                            {
                                TipContent _tipContent = TipContent.CreateAlertTip(APIGame.LOC_TEXT("CAPTURE_SCREEN_2"), APIGame.LOC_TEXT("BUTTON_010"));
                                SmallWindowView.Show(_tipContent, (AlertDialog type2) =>
                                {
                                    SiteUser siteUser = response.message as SiteUser;
                                    LoginResultHandler(CheckResult.SUCCESS, siteUser, userName, password);
                                });
                            }
                        };

                        // OK asks for Android's external storage write permission. State 0 opens
                        // CaptureScreenView with the credentials and a callback that completes the
                        // login. Any other state shows an alert and completes the login when it is
                        // answered.
                        GameUtil.CheckPermission("android.permission.WRITE_EXTERNAL_STORAGE", onPermission);
                    }
					else
					{
						// Any answer other than OK skips the capture step and completes the login
						// right away.
						SiteUser siteUser = response.message as SiteUser;
            			LoginResultHandler(CheckResult.SUCCESS, siteUser, userName, password);
					}
				});
            }
            else
            {
                LoginResultHandler(CheckResult.FAIL(response.error.errorMessage), null, userName, password);
            }
        });
    }

    #endregion
}
