/*
 * Start screen shown in the scene layer. On enter it writes a localized label and the channel's
 * display version. While listening, the start button calls LoginAsync.Login, and RemoveListener
 * clears that handler.
 */
using UTween;
using UnityEngine;
using UnityEngine.UI;

public class BralezaStartGameView : BaseView
{
	public const string UI_RES_NAME = "BralezaStartGamePanel";

	private Image _background;
	private Text _versionText;
    private UIButton _startGameButton;

	private bool _loadAssetsCompleted = false;

    public BralezaStartGameView()
	{

	}

	public override void Init()
	{
		base.Init();
		this.viewParams.viewType = ViewType.MODAL_WINDOW_SCENE;
		InitCompnent();
	}

    private void InitCompnent()
    {
        _background = this.uiComponents.images[0];
        _versionText = this.uiComponents.texts[2];
        _startGameButton = this.uiComponents.buttons[0] as UIButton;
        _startGameButton = this.uiComponents.buttons[1] as UIButton;
    }

    public override void OnEnter()
	{
        base.OnEnter();
        // The label has the form "<localized prefix> <showVersion>", separated by one space.
        _versionText.text = string.Format("{0} {1}", APIGame.LOC_TEXT("LOGIN_TEXT_003"), GameConfig.Channel.showVersion);
    }

    public override void AddListener()
    {
        base.AddListener();
        // Assigning onClick replaces any earlier handler, so repeated AddListener calls still
        // start one login per click.
        UIEventTrigger.Get(_startGameButton).onClick = OpenBralezaLoginView;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_startGameButton).onClick = null;
    }

    #region private function


    private void OpenBralezaLoginView(GameObject go)
    {
        LoginAsync.Login();
    }
    #endregion
}
