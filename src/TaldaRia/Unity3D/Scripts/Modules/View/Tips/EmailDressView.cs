/*
 * Dialog that asks the player for an email address. Each opening clears the input, and while the
 * player types, surrogate characters and line breaks are stripped from it. The OK button checks
 * the trimmed text against an address pattern, closes the dialog and sends an "email" client
 * action. On a successful response it records the address in an analytics user action and tells
 * the actor to refresh daily tasks. A non-matching entry only shows a warning toast.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class EmailDressView : SmallDialog
{
    public const string UI_RES_NAME = "EmailDressPanel";

    private UIText _titleText;
    private UIText _placeHoldertText;
    private UIText _okText;
    private InputField _emailInput;

    private UIButton _okButton;
    private UIButton _closeButton;

    public EmailDressView() { }

    public override void Init()
    {
        base.Init();
        InitCompnent();
        _titleText.text = APIGame.LOC_TEXT("EMAIL_TASK_001");
        _placeHoldertText.text = APIGame.LOC_TEXT("EMAIL_TASK_002");
        _okText.text = APIGame.LOC_TEXT("BUTTON_011");
    }

    private void InitCompnent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _placeHoldertText = uiComponents.texts[1] as UIText;
        _okText = uiComponents.texts[2] as UIText;

        _okButton = uiComponents.buttons[0] as UIButton;
        _closeButton = uiComponents.buttons[1] as UIButton;

        _emailInput = uiComponents.inputs[0];

        // Registered once in Init. RemoveListener does not detach it, so it stays active across
        // reopenings.
        _emailInput.onValueChanged.AddListener(OnInputValue);
    }

    public override void OnEnter()
    {
        base.OnEnter();

        _emailInput.text = string.Empty;
        _placeHoldertText.text = APIGame.LOC_TEXT("EMAIL_TASK_002");
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_okButton).onClick = OnOkButtonClick;
        UIEventTrigger.Get(_closeButton).onClick = Close;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_okButton).onClick = null;
        UIEventTrigger.Get(_closeButton).onClick = null;
    }

    void OnInputValue(string text)
    {
        var content = _emailInput.text;

        // \p{Cs} matches UTF-16 surrogate code units, so characters outside the basic plane, such
        // as most emoji, are removed.
        var str = Regex.Replace(content, @"\p{Cs}", string.Empty);
        var str2 = str.Replace("\r", string.Empty).Replace("\n", string.Empty);
        _emailInput.text = str2;
    }

    private void OnOkButtonClick(GameObject obj)
    {
        // Requires word characters before the @, with -, + or . allowed between them, and a domain
        // containing at least one dot. Text with no dot after the @ fails.
        var emailRule = new Regex("^\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*$");
        var email = _emailInput.text.Trim();
        if (emailRule.IsMatch(email))
        {
            // The dialog closes before the request is sent, so the response handler runs with the
            // dialog already closed.
            Close();
            Log.Debug(email);
            GameService.ClientAction("email", (response) => {
                if (GameUtil.CheckResponse(response, true, true))
                {
                    Log.Debug("email dress", "email", "collectemail", email, GameData.currentServer.id.ToString(), APIGame.languageManager.language);
                    APIGame.ddnaManager.SendUserAction("email", "collectemail", email, GameData.currentServer.id.ToString(), APIGame.languageManager.language);
                    GameData.actor.Notify("TASK_DAILY_REFRESH", null);
                }
            });
        }
        else
        {
            Toast.Show(APIGame.LOC_TEXT("EMAIL_TASK_003"), 2, UITextStyleType.B16);
        }
    }
}
