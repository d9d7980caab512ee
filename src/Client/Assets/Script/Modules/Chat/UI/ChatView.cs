using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Full-screen chat panel with a guild tab and a friendly-battle tab. Its table rows map one-to-one
/// onto chatViewModel.messages.
/// </summary>
public class ChatView : BaseView, ITableViewDataSource
{
    public const string UI_RES_NAME = "ChatPanel";
    const int MAX_LENGTH = 200;

    private GameObject cell;
	private ScrollRect scrollRect;
	private InputField inputField;
	private Button sendBt;
	private TableView tableView;
    private ChatCell testCell;
    private Text myTestText;
    private Text othersTestText;
    private bool initOver = false;
    private float _offset;

	public Image topImage;

    private Button _guildButton;
    private Button _friendlyBattleButton;

    private UIText _guildButtonText;
    private UIText _friendlyBattleButtonText;

    private Image _guildReddot;
    private Image _friendlyBattleReddot;

	private GameObject _guildContainer;
    private FriendlyBattleContainer _friendlyBattleContainer;

	public override void Init()
	{
		base.Init();
		this.viewParams.viewType = ViewType.MODAL_WINDOW_FULL_UNKNOWN;
        this.currentSortingOrder = 400;

        if (APIGame.viewManager.isIphoneX)
        {
            // The same offset insets the panel on both sides in OnEnter and widens the top image
            // outward by that amount.
            this._offset = 72f;

            // 添加刘海屏顶部的遮罩 获取刘海屏从黑色img 拷贝的.png
            GameObject obj = new GameObject();
            this.topImage = obj.AddComponent<Image>();
            this.topImage.name = "TopSlicingImage";
            this.topImage.color = new Color32(255, 255, 255, 58);
            this.topImage.raycastTarget = false;
            UIUtils.SetSprite(topImage, "TopImageiphoneX");
            topImage.type = Image.Type.Sliced;
            var rectTransform = topImage.GetComponent<RectTransform>();
            rectTransform.SetParent(this.transform, false);
            rectTransform.anchorMax = Vector2.one;
            rectTransform.anchorMin = Vector2.zero;
        }
    }

    public FriendlyBattleContainer friendlyBattleContainer { get { return _friendlyBattleContainer; } }

	public override void OnEnter()
	{
		base.OnEnter();
        if (APIGame.viewManager.isIphoneX)
        {
            // 顶进安全位置显示
            var rect = this.GetComponent<RectTransform>();
            // The panel is pulled in by _offset on each side. The top image gets the opposite
            // offsets so it still spans the full width, and SetAsLastSibling draws it above the
            // other children.
            rect.offsetMax = new Vector2(-this._offset, 0);
            rect.offsetMin = new Vector2(this._offset, 0);
            var rectbj = this.topImage.GetComponent<RectTransform>();
            rectbj.SetAsLastSibling();
            rectbj.offsetMax = new Vector2(this._offset, 0);
            rectbj.offsetMin = new Vector2(-this._offset, 0);
        }
		// Components are built on the first OnEnter, not in Init, so fields such as tableView and
		// _friendlyBattleContainer are null until then.
		if (!this.initOver) {
			this.initOver = true;
			this.InitComponent ();
		}
		this.ChatChange();
        this.RefreshReddot();

        if (_friendlyBattleContainer.gameObject.activeSelf)
        {
            _friendlyBattleContainer.OnShow();
        }
    }

	/// <summary>
	/// OnExit and Hide both restore the header that Show hides.
	/// </summary>
	public override void OnExit()
	{
		base.OnExit();
		APIGame.viewManager.GetView<HeaderView>().gameObject.SetActive(true);
	}

	public override void AddListener()
	{
		base.AddListener();

        _friendlyBattleContainer.AddListener();

		UIEventTrigger.Get(this._guildButton).onClick = this.OnGuildButton;
        UIEventTrigger.Get(this._friendlyBattleButton).onClick = this.OnFriendlyBattleButton;

        APIGame.viewModelManager.chatViewModel.ChangeHandler += this.ChatChange;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();

        _friendlyBattleContainer.RemoveListener();

		UIEventTrigger.Get(this._guildButton).onClick = null;
        UIEventTrigger.Get(this._friendlyBattleButton).onClick = null;

        APIGame.viewModelManager.chatViewModel.ChangeHandler -= this.ChatChange;
	}

	public override void Show()
	{
		base.Show();
		APIGame.viewManager.GetView<HeaderView>().gameObject.SetActive(false);
	}

	public override void Hide()
	{
		base.Hide();
		APIGame.viewManager.GetView<HeaderView>().gameObject.SetActive(true);
	}

	private void ChatChange()
	{
		// Reassigning the data source is what this view uses to refresh the table after messages
		// change.
		tableView.dataSource = this;
	}

	private void InitComponent()
	{
		UIComponents ui = this.GetComponent<UIComponents>();
		cell = ui.objs[0];

        _guildContainer = ui.objs[1];
        var friendlyBattleContainerObj = ui.objs[2];

        _guildContainer.SetActive(true);
        friendlyBattleContainerObj.SetActive(false);

        _friendlyBattleContainer = friendlyBattleContainerObj.AddComponent<FriendlyBattleContainer>();
        _friendlyBattleContainer.Initialize();

        _guildButton = ui.buttons[1];
        _friendlyBattleButton = ui.buttons[5];

        _guildReddot = ui.images[0];
        _friendlyBattleReddot = ui.images[1];

		scrollRect = ui.scrollRects [0];
		inputField = ui.inputs [0];
		sendBt = ui.buttons [3];
		tableView = scrollRect.gameObject.AddComponent<TableView> ();
		tableView.dataSource = this;

		UIEventTrigger.Get (sendBt).onClick = Send;

		ui.texts [2].text = APIGame.LOC_TEXT ("CHAT_010");
		ui.texts [3].text = APIGame.LOC_TEXT ("CHAT_011");

        _guildButtonText = ui.texts[1] as UIText;
		_guildButtonText.text = APIGame.LOC_TEXT ("CHAT_009");

        _friendlyBattleButtonText = ui.texts[4] as UIText;
        _friendlyBattleButtonText.text = APIGame.LOC_TEXT("COMMON_FRIENDLY_BATTLE");

		// Hidden measuring cell, never shown. GetHeightForRowInTableView measures every message
		// with it, and every real cell receives the same two Text objects.
		var go = (GameObject)GameObject.Instantiate (cell);
		go.transform.SetParent (this.transform, false);
		testCell = go.AddComponent<ChatCell> ();
		UIComponents testUi = go.GetComponent<UIComponents> ();
		myTestText = testUi.texts [0];
		othersTestText = testUi.texts[1];
		testCell.Init (myTestText, othersTestText);
		go.SetActive (false);

        UIUtils.BindClickDelegate(ui.buttons[2], Close);
        UIUtils.BindClickDelegate(ui.buttons[4], Close);
        
        inputField.onValidateInput += OnValidateInput;
	}

    /// <summary>
    /// Text is limited to 200 units. A character above code 127 costs 2 units and any other
    /// character costs 1. Example: 100 non-ASCII characters fill the limit, and so do 200 ASCII
    /// ones.
    /// </summary>
    private char OnValidateInput(string text, int charIndex, char addedChar)
    {
        int length = GetStringLength(text);
        int newLength;
        if ((int)addedChar > 127)
        {
            newLength = length + 2;
        }
        else
        {
            newLength = length + 1;
        }
        if(newLength > MAX_LENGTH)
        {
            // A returned '\0' tells InputField to drop the typed character.
            return Convert.ToChar("\0");
        }
        return addedChar;
    }

    /// <summary>
    /// Counts characters above 127 as 2 and the rest as 1. A surrogate pair therefore counts as 4.
    /// </summary>
    private int GetStringLength(string _str)
    {
        char[] chars = _str.ToCharArray();
        int num = 0;
        for (int i = 0; i < chars.Length; ++i)
        {
            if ((int)chars[i] > 127)
            {
                num = num + 2;
            }
            else
            {
                num = num + 1;
            }
        }
        return num;
    }

    public TableViewCell GetCellForRowInTableView (TableView tableView, int row)
	{
		ChatCell chatCell = tableView.GetReusableCell ("ChatCell") as ChatCell;
		if (chatCell == null) {
			GameObject go = (GameObject)GameObject.Instantiate (cell);
			chatCell = go.AddComponent<ChatCell> ();
			chatCell.transform.SetParent (scrollRect.content, false);
			chatCell.Init (myTestText, othersTestText);
		}
		// The row is used directly as an index into messages, which holds because the row count is
		// messages.Count.
		chatCell.Refresh (APIGame.viewModelManager.chatViewModel.messages [row]);
		return chatCell;
	}

	public float GetHeightForRowInTableView (TableView tableView, int row)
	{
		float height = testCell.GetHeight (APIGame.viewModelManager.chatViewModel.messages [row]);
		return height;
	}

	public int GetNumberOfRowsForTableView (TableView tableView)
	{
		return APIGame.viewModelManager.chatViewModel.messages.Count;
	}

	private void Send(GameObject _go)
	{
		// Only empty text is blocked, so whitespace-only text is still published. The analytics
		// event is sent only when a message goes out.
		if (!string.IsNullOrEmpty (inputField.text)) {
			APIGame.viewModelManager.chatViewModel.Publish (inputField.text);
			inputField.text = string.Empty;
            APIGame.ddnaManager.SendUserAction("chat", "sendmessage", string.Empty, string.Empty, string.Empty);
		}
	}

	private void OnGuildButton(GameObject obj)
	{
		// Clicking the tab that is already active does nothing.
		if (_guildContainer.activeSelf)
			return;

		_guildContainer.SetActive(true);
		_guildButtonText.StyleType = UITextStyleType.BODY_BROWN;
		UIUtils.SetSprite(this._guildButton.GetComponent<Image>(), "button_paging_2");

        _friendlyBattleContainer.gameObject.SetActive(false);
        _friendlyBattleButtonText.StyleType = UITextStyleType.BODY_WHITE;
        UIUtils.SetSprite(this._friendlyBattleButton.GetComponent<Image>(), "button_paging_1");

        // The chat list is refreshed when its tab comes back, because changes may have arrived
        // while it was hidden.
        ChatChange();
	}

    private void OnFriendlyBattleButton(GameObject obj)
    {
        if (_friendlyBattleContainer.gameObject.activeSelf)
            return;

        _friendlyBattleContainer.gameObject.SetActive(true);
        _friendlyBattleButtonText.StyleType = UITextStyleType.BODY_BROWN;
        UIUtils.SetSprite(_friendlyBattleButton.GetComponent<Image>(), "button_paging_2");

        _guildContainer.SetActive(false);
        _guildButtonText.StyleType = UITextStyleType.BODY_WHITE;
        UIUtils.SetSprite(_guildButton.GetComponent<Image>(), "button_paging_1");

        // OnShow runs on every switch to this tab, and OnEnter also calls it when the tab is
        // already active.
        _friendlyBattleContainer.OnShow();
    }

	public void RefreshReddot()
	{
        // Stays null until InitComponent has run.
        if(_friendlyBattleReddot != null)
        {
            var visible = APIGame.viewModelManager.friendlyBattleViewModel.CheckReddotVisible();
            _friendlyBattleReddot.gameObject.SetActive(visible);
        }
	}

    public override void OnBackKeyHandler()
    {
        Close();
    }

    public void Close()
    {
        // While a match is in progress, closing first asks for confirmation and pops the view only
        // after the cancel completes. If the prompt is declined, the view stays open.
        if (_friendlyBattleContainer.viewModel.isMatching)
        {
            UIUtils.ShowToDoWindow(APIGame.LOC_TEXT("FRIENDLY_BATTLE_003"), () => 
            {
                _friendlyBattleContainer.viewModel.CancelMatch(() =>
                {
                    APIGame.viewManager.PopView();
                });
            });
        }
        else
        {
            APIGame.viewManager.PopView();
        }
    }
}
