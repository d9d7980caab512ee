/*
 * Modal form for composing a guild mail with a title and a body. Each typed character passes
 * through a per-field validator that caps the length in weighted units. Every value change strips
 * UTF-16 surrogate code units, such as the halves of emoji. OnEnter clears both fields each time
 * the dialog opens. SendMail requires both fields to be non-empty and closes the dialog only
 * inside the callback passed to SendGuildMail.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class GuildMailView : BigDialog
{
    public const string UI_RES_NAME = "GuildMailPanel";
    private UIButton _closeButton;
    private UIButton _sendButton;
    private UIText _titleText;
    private UIText _sendText;
    private InputField _titleInput;
    private InputField _sendInput;
    private GuildViewModel _guildViewModel;
    /// <summary>
    /// Limits are in weighted units from GetStringLength, not in characters. The title fits 255
    /// ASCII characters, or 127 characters above code 127 (254 units).
    /// </summary>
    private const int TITLE_MAX_LENGTH = 255;
    private const int CONSTENT_MAX_LENGTH = 2000;

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_DIALOG_BIG;
        InitComponent();        
    }

    private void InitComponent()
    {
        _closeButton = uiComponents.buttons[0] as UIButton;
        _sendButton = uiComponents.buttons[1] as UIButton;
        _titleText = uiComponents.texts[0] as UIText;
        _sendText = uiComponents.texts[1] as UIText;
        _titleInput = uiComponents.inputs[0];
        // Validation runs before a typed character is inserted, and surrogate removal runs after
        // the text changes, so each field has both hooks.
        _titleInput.onValidateInput += OnValidateInput;
        _titleInput.onValueChanged.AddListener(OnInputValue);
        _sendInput = uiComponents.inputs[1];
        _sendInput.onValidateInput += OnValidateInputTitleConstent;
        _sendInput.onValueChanged.AddListener(OnInputValueConstent);

        _titleText.text = APIGame.LOC_TEXT("GUILD_MAIL_TITLE");
        _sendText.text = APIGame.LOC_TEXT("GUILD_MAIL_SEND");
        _titleInput.placeholder.GetComponent<Text>().text = APIGame.LOC_TEXT("GUILD_MAIL_INPUT_TITLE");
        _sendInput.placeholder.GetComponent<Text>().text = APIGame.LOC_TEXT("GUILD_MAIL_INPUT_CONTENT");
        _guildViewModel = APIGame.viewModelManager.guildViewModel;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _titleInput.text = string.Empty;
        _sendInput.text = string.Empty;
        _titleInput.placeholder.GetComponent<Text>().text = APIGame.LOC_TEXT("GUILD_MAIL_INPUT_TITLE");
        _sendInput.placeholder.GetComponent<Text>().text = APIGame.LOC_TEXT("GUILD_MAIL_INPUT_CONTENT");
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = Close;
        UIEventTrigger.Get(_sendButton).onClick = SendMail;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
        UIEventTrigger.Get(_sendButton).onClick = null;
    }

    private void SendMail(GameObject obj)
    {
        if(!string.IsNullOrEmpty(_titleInput.text) && !string.IsNullOrEmpty(_sendInput.text))
        {
            // The dialog closes only when the callback runs. Until then it stays open with the
            // typed text.
            _guildViewModel.SendGuildMail(_titleInput.text, _sendInput.text, () => {
                Close(null);
            });
        }
        else
        {
            UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT("GUILD_MAIL_INPUT_IS_EMPTY"), null);
        }
    }

    private void OnInputValueConstent(string text)
    {
        var str = _sendInput.text;
        // \p{Cs} matches surrogate code units, so characters outside the Basic Multilingual Plane,
        // such as most emoji, are removed entirely.
        var rst = Regex.Replace(str, @"\p{Cs}", "");
        _sendInput.text = rst;
    }

    private void OnInputValue(string text)
    {
        var str = _titleInput.text;
        var rst = Regex.Replace(str, @"\p{Cs}", "");
        _titleInput.text = rst;
    }

    private char OnValidateInput(string text, int charIndex, char addedChar)
    {
        // Weighted length of the text before the new character. The added character costs 2 if its
        // code is above 127, otherwise 1.
        int index = GetStringLength(text);
        int length;
        if (addedChar > 127)
        {
            length = 2;
        }
        else
        {
            length = 1;
        }
        var nextIndex = index + length;
        // Example: text weighing 254 plus a character costing 2 gives 256, which is over 255, so
        // the character is rejected. An ASCII character gives 255 and is accepted.
        if (nextIndex > TITLE_MAX_LENGTH)
        {
            // Returning the null character makes the InputField drop the typed character.
            return Convert.ToChar("\0");
        }
        return addedChar;
    }

    private char OnValidateInputTitleConstent(string text, int charIndex, char addedChar)
    {
        int index = GetStringLength(text);
        int length;
        if (addedChar > 127)
        {
            length = 2;
        }
        else
        {
            length = 1;
        }
        var nextIndex = index + length;
        // Same rule as the title validator, but with the 2000-unit content limit.
        if (nextIndex > CONSTENT_MAX_LENGTH)
        {
            return Convert.ToChar("\0");
        }
        return addedChar;
    }

    /// <summary>
    /// Counts each UTF-16 char above 127 as 2 and any other as 1, so "ab" weighs 2 and two CJK
    /// characters weigh 4.
    /// </summary>
    private int GetStringLength(string _str)
    {
        char[] chArr = _str.ToCharArray();
        int sum = 0;
        for (int i = 0; i < chArr.Length; i++)
        {
            if (chArr[i] > 127)
                sum += 2;
            else
                sum += 1;
        }
        return sum;
    }

}
