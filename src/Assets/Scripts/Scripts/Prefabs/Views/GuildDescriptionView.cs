/*
 * A dialog that shows a guild's description. Init binds the title, the content, the "no text"
 * placeholder and the close button by index from the prefab's component lists, and sets the
 * localized title and placeholder strings. RefreshData then takes a Guild and shows either the
 * title with the description or only the placeholder.
 */
using UnityEngine.UI;

public class GuildDescriptionView : SmallDialog
{
    public const string UI_RES_NAME = "GuildDescriptionPanel";

    private UIText _title;
    private UIText _content;
    private UIText _noText;
    private UIButton _closeBtn;

    private Guild _guild;


    public GuildDescriptionView() : base() { }

    public override void Init()
    {
        base.Init();
        InitComponents();
    }

    protected virtual void InitComponents()
    {
        _title = uiComponents.texts[0] as UIText;
        _content = uiComponents.texts[1] as UIText;
        _noText = uiComponents.texts[2] as UIText;
        _closeBtn = uiComponents.buttons[0] as UIButton;

        _title.text = APIGame.LOC_TEXT("GUILD_SETTING_008");
        _noText.text = APIGame.LOC_TEXT("GUILD_SETTING_010");
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeBtn).onClick = Close;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeBtn).onClick = null;
    }

    /// <summary>
    /// The data must be a Guild with a non-null preference, because the description is read without
    /// null checks.
    /// </summary>
    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _guild = data as Guild;
        _content.text = _guild.preference.description;
        // Null and empty descriptions count the same: both hide the title and content and show
        // only the placeholder.
        if (string.IsNullOrEmpty(_guild.preference.description))
        {
            _content.gameObject.SetActive(false);
            _title.gameObject.SetActive(false);
            _noText.gameObject.SetActive(true);
        }
        else
        {
            _content.gameObject.SetActive(true);
            _title.gameObject.SetActive(true);
            _noText.gameObject.SetActive(false);
        }
    }
}
