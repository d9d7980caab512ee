/*
 * Creates a guild from a typed name and a chosen badge, for a configured price. The badge starts
 * as a default entry from the guild icon list. It changes when GUILD_SELECT_BADGE_CHANGE events
 * arrive, which the badge view opened by the browse button can send. On confirm, the weighted name
 * length and the player's balance are checked locally. Creation is then handed to the guild view
 * model, whose callback closes the dialog and reports the spend.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuildCreateView : BigDialog
{
    public const string UI_RES_NAME = "GuildCreatePanel";

    private UIButton _browseButton;
    private UIButton _confirmButton;
    private UIButton _closeButton;

    private UIText _step1Text;
    private UIText _step2Text;
    private UIText _titleText;
    private UIText _browseText;
    private UIText _confirmText;
    private UIText _warningText;

    private IconText _costText;

    private Image _guildIcon;

    private InputField _inputField;

    /// <summary>
    /// Currently chosen badge. It is set to the second entry of the guild icon list in Init and
    /// replaced by badge events, so it carries over between openings.
    /// </summary>
    private GuildIcon _guildIconVo;

    private GuildViewModel _guildViewModel;

    private Text _placeHolder;

    private const int MIN_LENGTH = 4;
    private const int MAX_LENGTH = 14;

    public GuildCreateView()
    {
    }


    public override void Init()
    {
        base.Init();

        // This is set after base.Init returns, so any view type assigned there is replaced.
        viewParams.viewType = ViewType.MODAL_DIALOG_BIG;

        InitComponent();

        _guildViewModel = APIGame.viewModelManager.guildViewModel;
    }

    private void InitComponent()
    {
        _browseButton = uiComponents.buttons[0] as UIButton;
        _confirmButton = uiComponents.buttons[1] as UIButton;
        _closeButton = uiComponents.buttons[2] as UIButton;

        _step1Text = uiComponents.texts[0] as UIText;
        _step2Text = uiComponents.texts[1] as UIText;
        _titleText = uiComponents.texts[2] as UIText;
        _browseText = uiComponents.texts[3] as UIText;
        _confirmText = uiComponents.texts[4] as UIText;
        _costText = uiComponents.texts[5] as IconText;
        _placeHolder = uiComponents.texts[6];
        _warningText = uiComponents.texts[7] as UIText;
        _warningText.text = APIGame.LOC_TEXT("GUILD_INFO_MASTER_WILL_CHANGE");

        _guildIcon = uiComponents.images[0];

        _inputField = uiComponents.inputs[0];

        Money createGuildMoney = ConfigValue.GetCreateGuildMoney();
        // The cost label fills $<1> and $<2> with the configured creation amount and the
        // currency's tiny icon.
        _costText.text = StringUtils.fmt("<size=28>$<1></size><img src=$<2> scale=0.8/>",
            createGuildMoney.amount, createGuildMoney.currency.resource.tinyIcon);
        _costText.StyleType = UITextStyleType.mix_103;

        _guildIconVo = DataHelper.GetGuildIcons()[1];
        _placeHolder.text = APIGame.LOC_TEXT("ARENA_TEXT_32");

        _step1Text.text = APIGame.LOC_TEXT("GUILD_CREATE_STEP1");
        _step2Text.text = APIGame.LOC_TEXT("GUILD_CREATE_STEP2");
        _browseText.text = APIGame.LOC_TEXT("GUILD_CREATE_BROWSE");
        _confirmText.text = APIGame.LOC_TEXT("ARENA_TEXT_34");
        _titleText.text = APIGame.LOC_TEXT("GUILD_CREATE_GUILD");        
    }

    public override void AddListener()
    {
        base.AddListener();        

        UIEventTrigger.Get(_browseButton).onClick = OnClickBrowswButton;
        UIEventTrigger.Get(_confirmButton).onClick = OnClickConfirmButton;
        UIEventTrigger.Get(_closeButton).onClick = Close;
        // Badge choices arrive as events and are handled only between AddListener and
        // RemoveListener.
        APIGame.eventManager.Register(EventNotifyType.GUILD_SELECT_BADGE_CHANGE, HandleEvent);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(_browseButton).onClick = null;
        UIEventTrigger.Get(_confirmButton).onClick = null;
        UIEventTrigger.Get(_closeButton).onClick = null;
        APIGame.eventManager.UnRegister(EventNotifyType.GUILD_SELECT_BADGE_CHANGE);
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);

        // The sprite shown is that of the badge currently held, whether the default or the last
        // one selected.
        UIUtils.SetSprite(_guildIcon, _guildIconVo.icon);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // Each entry clears the name field but keeps the chosen badge.
        _inputField.placeholder.GetComponent<UnityEngine.UI.Text>().text = APIGame.LOC_TEXT("ARENA_TEXT_32");
        _inputField.text = string.Empty;
    }

    private void OnClickBrowswButton(GameObject obj)
    {
        APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildSelectBadge_show");
    }

    private void OnClickConfirmButton(GameObject obj)
    {
        string guildName = _inputField.text;

        // No typing validator is attached here, so this is the only length check, and the weighted
        // length must be 4 to 14. For example, four ASCII letters weigh 4 and pass, while eight
        // characters above 127 weigh 16 and fail.
        int length = GetStringLength(_inputField.text);

        if (length < MIN_LENGTH || length > MAX_LENGTH)
        {
            Toast.Show(APIGame.LOC_TEXT("CHANGE_NAME_003"), 0.8f);
            return;
        }

        // The balance in the creation currency must reach the configured amount. Otherwise the
        // not-enough window gets a callback that closes this dialog and the GuildCreateView held
        // by the view manager.
        if (GameData.actor.GetMoney(ConfigValue.GetCreateGuildMoney().currency.id).amount < 
            ConfigValue.GetCreateGuildMoney().amount)
        {
            Action goToBuyView = delegate ()
            {
                Close();
                APIGame.viewManager.GetView<GuildCreateView>().Close();
            };

            UIUtils.ShowCrystalNotEnoughTipWindow(ConfigValue.GetCreateGuildMoney().amount, goToBuyView);
            return;
        }

        // The name and badge id go to the view model. The callback given here closes the dialog
        // and sends the two spend events.
        _guildViewModel.CreateGuild(guildName, _guildIconVo.id, delegate ()
        {            
            Close();

                
            APIGame.ddnaManager.SendUserAction(
            "money",
            "createguild",
            ConfigValue.GetCreateGuildMoney().amount.ToString(),
            GameData.actor.level.ToString(),
            string.Empty
            );

                FBAnalytics.LogSpentCreditsEvent(2, "0", "createguild", (int)ConfigValue.GetCreateGuildMoney().amount);
         });

    }

    private void HandleEvent(object data)
    {
        // The event payload becomes the new badge, and its icon is shown at once.
        _guildIconVo = data as GuildIcon;

        UIUtils.SetSprite(_guildIcon, _guildIconVo.icon);
    }
        
    private int GetStringLength(string _str)
    {
        char[] values = _str.ToCharArray();

        int allLength = 0;

        for (int i = 0; i < values.Length; i++)
        {
            // Same weighting as the rename dialog: each code unit above 127 counts 2, and every
            // other unit counts 1.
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
