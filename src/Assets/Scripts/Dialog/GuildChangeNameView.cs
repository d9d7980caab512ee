/*
 * Lets the player rename their guild for a configured price. Typing is capped by a weighted length
 * in which characters above 127 count double, and surrogate code units are stripped whenever the
 * text changes. On confirm, the name length and the player's balance are checked locally before
 * the name is sent to the server. A true result updates the cached guild name in the guild view
 * model and raises GUILD_CHANGE_NAME, and then the dialog closes and the spend is reported to
 * analytics.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class GuildChangeNameView : BigDialog
{
    public const string UI_RES_NAME = "GuildChangeNamePanel";

    private UIButton _closeButton;
    private UIButton _confirmButton;
    private UIButton _freeButton;

    private UIText _changeNameText;
    private UIText _describeText;
    private UIText _confrimText;
    private UIText _freeText;
    private UIText _firstFreeText;

    private IconText _iconText;

    private InputField _inputField;

    private GuildViewModel _guildViewModel;

    /// <summary>
    /// These limits are in weighted units from GetStringLength, not in characters, because a char
    /// above 127 counts as two. For example, "Guild" weighs 5, and seven characters above 127 weigh
    /// 14, the maximum.
    /// </summary>
    private const int MIN_LENGTH = 4;
    private const int MAX_LENGTH = 14;

    public GuildChangeNameView()
    {
    }

    public override void Init()
    {
        base.Init();

        InitComponent();

        _guildViewModel = APIGame.viewModelManager.guildViewModel;
    }

    private void InitComponent()
    {
        _closeButton = uiComponents.buttons[0] as UIButton;
        _confirmButton = uiComponents.buttons[1] as UIButton;
        _freeButton = uiComponents.buttons[2] as UIButton;

        _changeNameText = uiComponents.texts[0] as UIText;
        _describeText = uiComponents.texts[1] as UIText;
        _confrimText = uiComponents.texts[2] as UIText;
        _iconText = uiComponents.texts[3] as IconText;
        _freeText = uiComponents.texts[4] as UIText;
        _firstFreeText = uiComponents.texts[5] as UIText;

        _inputField = uiComponents.inputs[0];
        // The validator enforces only the upper limit while the player types. MIN_LENGTH is
        // checked only in OnClickConfirm.
        _inputField.onValidateInput += OnValidateInput;
        uiComponents.inputs[0].onValueChanged.AddListener(OnInputValue);
        _inputField.placeholder.GetComponent<Text>().text = APIGame.LOC_TEXT("CHANGE_NAME_002");


        _changeNameText.text = APIGame.LOC_TEXT("GUILD_CHANGE_NAME");
        _confrimText.text = APIGame.LOC_TEXT("CHANGE_NAME_004");
        _describeText.text = APIGame.LOC_TEXT("CHANGE_NAME_003"); 
        _firstFreeText.text = APIGame.LOC_TEXT("CHANGE_NAME_006");
        _freeText.text = APIGame.LOC_TEXT("CHANGE_NAME_005");

        Money changeNameCost = ConfigValue.GetChangeGuildNameCost();
        // The cost label fills the $<1> and $<2> placeholders with the configured amount and the
        // currency's tiny icon.
        _iconText.text = StringUtils.fmt("<size=34>$<1></size><img src=$<2> scale=0.8 />",
            changeNameCost.amount, changeNameCost.currency.resource.tinyIcon);
        _iconText.SetStyle(UITextStyleType.mix_103);
    }

    public override void AddListener()
    {
        base.AddListener();

        UIEventTrigger.Get(_closeButton).onClick = Close;
        UIEventTrigger.Get(_confirmButton).onClick = OnClickConfirm;
        UIEventTrigger.Get(_freeButton).onClick = OnClickFree;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(_closeButton).onClick = null;
        UIEventTrigger.Get(_confirmButton).onClick = null;
        UIEventTrigger.Get(_freeButton).onClick = null;
    }

    private void OnClickConfirm(GameObject obj)
    {
        // The length is checked again on confirm because typing only caps the upper bound. For
        // example, "Abc" weighs 3 and is rejected with a toast.
        int length = GetStringLength(uiComponents.inputs[0].text);

        if (length < MIN_LENGTH || length > MAX_LENGTH)
        {
            Toast.Show(APIGame.LOC_TEXT("CHANGE_NAME_003"), 0.8f);
            return;
        }

        // The balance in the cost currency is compared with the configured amount before any
        // request is sent. When it is short, the not-enough window receives the amount and a
        // callback. That callback closes this dialog and then the GuildChangeNameView held by the
        // view manager.
        if (GameData.actor.GetMoney(ConfigValue.GetChangeGuildNameCost().currency.id).amount <
            ConfigValue.GetChangeGuildNameCost().amount)
        {
            Action goToBuyView = delegate ()
            {
                Close();
                APIGame.viewManager.GetView<GuildChangeNameView>().Close();
            };

            UIUtils.ShowCrystalNotEnoughTipWindow(ConfigValue.GetChangeGuildNameCost().amount, goToBuyView);
            return;
        }

        // The overlay is removed as the callback's first step, so it is gone whatever the response
        // is.
        HUDView.Show();
        GameService.ChangeGuildName(_inputField.text,
            delegate (ServiceResponse response)
            {
                HUDView.Remove();

                if (GameUtil.CheckResponse(response, true))
                {
                    var ret = response.message as Result<bool>;
                    bool value = ret.result;

                    if (value)
                    {
                        // The cached guild name is taken from the input field as it reads when the
                        // response arrives, and only when the server result is true.
                        _guildViewModel.guildDashboard.actorGuild.guild.name = _inputField.text;

                        APIGame.eventManager.Dispatcher(EventNotifyType.GUILD_CHANGE_NAME);
                    }

                    // Closing and both spend events run for every response that passes
                    // CheckResponse, including a false result.
                    Close();

                    APIGame.ddnaManager.SendUserAction(
                    "money",
                    "changeguildname",
                    ConfigValue.GetChangeGuildNameCost().amount.ToString(),
                    GameData.actor.level.ToString(),
                    string.Empty
                    );

                    FBAnalytics.LogSpentCreditsEvent(2, "0", "changeguildname", (int)ConfigValue.GetChangeGuildNameCost().amount);
                }
            });
    }

    private void OnClickFree(GameObject obj)
    {
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
    }

    private void OnInputValue(string text)
    {
        string nameText = uiComponents.inputs[0].text;
        // \p{Cs} matches surrogate code units, so characters that C# stores as surrogate pairs are
        // removed entirely rather than half-kept.
        string cleanedSurrogatePair = Regex.Replace(nameText, @"\p{Cs}", string.Empty);
        uiComponents.inputs[0].text = cleanedSurrogatePair;
    }

    private char OnValidateInput(string text, int charIndex, char addedChar)
    {
        // The weight covers the whole current text, not the position charIndex. For example, a
        // text weighing 13 accepts an ASCII char (total 14) but rejects a char above 127 (total
        // 15).
        int stringLength = GetStringLength(text);
        int addedContentLength;

        if (addedChar > 127)
        {
            addedContentLength = 2;
        }
        else
        {
            addedContentLength = 1;
        }

        int total = stringLength + addedContentLength;

        if (total > MAX_LENGTH)
        {
            // Returning the null char makes the input field drop the typed character.
            return Convert.ToChar("\0");
        }

        return addedChar;
    }

    private int GetStringLength(string _str)
    {
        char[] values = _str.ToCharArray();

        int allLength = 0;

        for (int i = 0; i < values.Length; i++)
        {
            // Each UTF-16 code unit above 127 weighs 2 and every other unit weighs 1, so an empty
            // string weighs 0.
            if (values[i] > 127)
            {
                allLength += 2;
            }
            else
            {
                allLength++;
            }
        }

        return allLength;
    }
}
