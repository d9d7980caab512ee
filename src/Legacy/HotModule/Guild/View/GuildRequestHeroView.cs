/*
 * A middle-size modal dialog that lists the hero cards a player may ask the guild for. RefreshData
 * takes the card list from the guild view model and keeps cards whose rarity is requestable and
 * which are not at max level. For each kept card it clones a hidden template into the scroll
 * content through a GuildRequestHeroCell, and a cell opens GuildRequestHeroInfoView for its card.
 * Init, RefreshData and OnMembershipChange each rebuild the description from guild dashboard
 * configs 1 and 2, plus 3 when epic requests are allowed. OnExit destroys the clones so the next
 * refresh does not add duplicates, and a request-success event closes the dialog.
 */
using System.Collections.Generic;
using superFunction;
using UnityEngine;
using UnityEngine.UI;

public class GuildRequestHeroView : MiddleDialog
{
	//UI 名
	public const string UI_RES_NAME = "GuildRequestHeroPanel";
	private UIButton _closeButton;
	private UIButton _addButton;
	private UIText _requestText;
	private UIText _descriableText;
	private ScrollRect _scrollRect;
    private GameObject _requestHeroCardCell;
	private GameObject _heroCard;
	private GuildViewModel _guildViewModel;

	public GuildRequestHeroView()
	{
	}

	public override void Init()
	{
		base.Init();
		this.viewParams.viewType = ViewType.MODAL_DIALOG_MIDDLE;
		InitComponent();
		this._guildViewModel = APIGame.viewModelManager.guildViewModel;
		this._requestText.text = APIGame.LOC_TEXT("GUILD_REQUEST_CARD");
		// The description is written only when configs 1 and 2 both exist; otherwise the text is
		// left as it was. The epic variant needs both view-model checks plus config 3. For
		// example, if epic requests are allowed but donation requests are not, only two amounts
		// are shown.
		if (_guildViewModel.guildDashboard.configs.ContainsKey(1) && _guildViewModel.guildDashboard.configs.ContainsKey(2))
		{
			if (_guildViewModel.IsCanRequestEpicCard() && _guildViewModel.IsCanDonationRequest() && _guildViewModel.guildDashboard.configs.ContainsKey(3))
			{
				_descriableText.text = APIGame.LOC_TEXT("GUILD_REQUEST_EPIC_INFO", _guildViewModel.guildDashboard.configs[1].requestAmount, _guildViewModel.guildDashboard.configs[2].requestAmount, _guildViewModel.guildDashboard.configs[3].requestAmount);
			}
			else 
			{
				_descriableText.text = APIGame.LOC_TEXT("GUILD_REQUEST_INFO", _guildViewModel.guildDashboard.configs[1].requestAmount, _guildViewModel.guildDashboard.configs[2].requestAmount);
			}
		}
		
        SuperFunction.Instance.AddEventListener<bool>(APIGame.Instance().gameObject, "MEMBERSHIP_DURING_PAYMENT", MembershipPurchaseCancel);
	}

	private void InitComponent()
	{
		_closeButton = this.uiComponents.buttons[0] as UIButton;
		_addButton = this.uiComponents.buttons[1] as UIButton;
		_requestText = this.uiComponents.texts[0] as UIText;
		_descriableText = this.uiComponents.texts[1] as UIText;
		_scrollRect = this.uiComponents.scrollRects[0];
		_requestHeroCardCell = this.uiComponents.objs[0];
		// The card template is moved out of the content container and hidden, so it is not listed
		// as a cell and Clear's destroy loop over the container's children does not remove it.
		_heroCard = _requestHeroCardCell.GetComponent<UIComponents>().objs[0];
		_heroCard.transform.SetParent(transform);
        _heroCard.gameObject.SetActive(false);
		// A successful card request closes this dialog, and OnExit then clears the cells.
		APIGame.eventManager.Register(EventNotifyType.GUILD_REQUEST_CARD_SUCESS, (obj) =>
		{
			Close(null);
		});
	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);
		List<HeroCardVO> list = _guildViewModel.GetHeroCardList();
		for (int i = 0; i < list.Count; i++)
		{
			// A card is listed only when its rarity is requestable and it is below max level; all
			// other cards are skipped.
			if (_guildViewModel.IsCanRequestByRarity(list[i].rarity) && !_guildViewModel.IsCardMaxLevel(list[i]))
			{
				// The cell object is not stored here. Its cloned GameObject stays in the
				// hierarchy, and the clone's click handler captures the cell.
				GuildRequestHeroCell cell = new GuildRequestHeroCell();
				cell.InitComponent(_requestHeroCardCell.transform, _heroCard);
				cell.Refresh(list[i]);
			}
		}
		// In Unity's ScrollRect, a vertical normalized position of 1 is the top, so each refresh
		// starts the list at its first card.
		_scrollRect.verticalNormalizedPosition = 1;
		if (GameUtil.CheckMemberShip(MembershipParams.GUILD_DONATION))
		{
			_addButton.gameObject.SetActive(false);
		}
		else
		{
			_addButton.gameObject.SetActive(true);
		}
		// This repeats the description logic from Init because membership or guild state may have
		// changed since then.
		if (_guildViewModel.guildDashboard.configs.ContainsKey(1) && _guildViewModel.guildDashboard.configs.ContainsKey(2))
		{
			if (_guildViewModel.IsCanRequestEpicCard() && _guildViewModel.IsCanDonationRequest() && _guildViewModel.guildDashboard.configs.ContainsKey(3))
			{
				_descriableText.text = APIGame.LOC_TEXT("GUILD_REQUEST_EPIC_INFO", _guildViewModel.guildDashboard.configs[1].requestAmount, _guildViewModel.guildDashboard.configs[2].requestAmount, _guildViewModel.guildDashboard.configs[3].requestAmount);
			}
			else
			{
				_descriableText.text = APIGame.LOC_TEXT("GUILD_REQUEST_INFO", _guildViewModel.guildDashboard.configs[1].requestAmount, _guildViewModel.guildDashboard.configs[2].requestAmount);
			}
		}

		
    }

	public override void OnExit()
	{
		base.OnExit();
		Clear();
	}

	private void Clear()
	{
		// Unity's Destroy takes effect at the end of the frame, so childCount and the indexes stay
		// stable while this loop runs, and every cloned cell is removed.
		for (int i = 0; i < _requestHeroCardCell.transform.childCount; i++)
		{
			Destroy(_requestHeroCardCell.transform.GetChild(i).gameObject);
		}
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_closeButton).onClick = Close;
		UIEventTrigger.Get(_addButton).onClick = OnAddButtonClick;
		// The subscription is paired with the removal in RemoveListener, so membership changes are
		// handled only while listeners are attached.
		_guildViewModel.OnMembershipChange += OnMembershipChange;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_closeButton).onClick = null;
		UIEventTrigger.Get(_addButton).onClick = null;
		_guildViewModel.OnMembershipChange -= OnMembershipChange;
	}

	private void OnAddButtonClick(GameObject obj)
	{
        Close(null);
		APIGame.viewManager.ShowView<SubscriptionView>(MembershipParams.GUILD_DONATION);
	}

	private void MembershipPurchaseCancel(int _index, bool disable)
	{
		UIUtils.SetButtonGray(_addButton, disable);
	}

	private void OnMembershipChange()
	{
		// The grey state is cleared first, because a completed membership change ends any
		// in-progress payment that MembershipPurchaseCancel had greyed.
		UIUtils.SetButtonGray(_addButton, false);
		if (GameUtil.CheckMemberShip(MembershipParams.GUILD_DONATION))
		{
			_addButton.gameObject.SetActive(false);
		}
		else
		{
			_addButton.gameObject.SetActive(true);
		}
		if (_guildViewModel.guildDashboard.configs.ContainsKey(1) && _guildViewModel.guildDashboard.configs.ContainsKey(2))
		{
			if (_guildViewModel.IsCanRequestEpicCard() && _guildViewModel.IsCanDonationRequest() && _guildViewModel.guildDashboard.configs.ContainsKey(3))
			{
				_descriableText.text = APIGame.LOC_TEXT("GUILD_REQUEST_EPIC_INFO", _guildViewModel.guildDashboard.configs[1].requestAmount, _guildViewModel.guildDashboard.configs[2].requestAmount, _guildViewModel.guildDashboard.configs[3].requestAmount);
			}
			else
			{
				_descriableText.text = APIGame.LOC_TEXT("GUILD_REQUEST_INFO", _guildViewModel.guildDashboard.configs[1].requestAmount, _guildViewModel.guildDashboard.configs[2].requestAmount);
			}
		}
    }


	/// <summary>
	/// Wraps one cloned card. InitComponent(parent, prefab) must be called before Refresh, because
	/// Refresh uses the references that InitComponent fills.
	/// </summary>
	public class GuildRequestHeroCell
	{
		private GameObject _gameObject;
		private HeroCardVO _vo;
		private UIComponents uiComponents;
		public Image heroImage;
		public Image frameImage;
		public Image attackTypeImage;
		public Image levelBG;
		public Image rateImage;
		public Image levelUpImage;
        public Image newImage;
        public UIText levelText;
		public Text amountText;
		public Slider progressBar;
		public Text newText;

		private UIButton _imageButton;
		public GuildRequestHeroCell() { }

		public void InitComponent(Transform parent, GameObject prefab)
		{
			// Instantiate with a parent places the clone under the scroll content. SetActive is
			// needed because the template itself was deactivated.
			_gameObject = UnityEngine.Object.Instantiate(prefab, parent);
			_gameObject.SetActive(true);
			uiComponents = _gameObject.GetComponent<UIComponents>();
			InitComponent();
		}

		private void InitComponent()
		{
			levelText = uiComponents.texts[0] as UIText;
			amountText = uiComponents.texts[1];
			heroImage = uiComponents.images[0];
			frameImage = uiComponents.images[1];
			levelBG = uiComponents.images[2];
			attackTypeImage = uiComponents.images[3];
			rateImage = uiComponents.images[4];
			levelUpImage = uiComponents.images[5];
			progressBar = uiComponents.sliders[0];
		    // These two slots are optional. A prefab with fewer texts or images leaves them null,
		    // and Refresh checks newImage before using it.
		    newText = uiComponents.texts.Length > 2 ? uiComponents.texts[2] : null;
            newImage = uiComponents.images.Length > 6 ? uiComponents.images[6] : null;

        _imageButton = uiComponents.buttons[0] as UIButton;
			// The handler reads _vo when clicked, so it opens the info view with the card most
			// recently passed to Refresh.
			UIEventTriggerInScrollRect.Get(_imageButton).onClick = (GameObject go) =>
			{
				APIGame.viewManager.ShowView<GuildRequestHeroInfoView>(_vo);
			};
		}


		public void Refresh(HeroCardVO data)
		{
			_vo = data;
		    if (newImage)
		    {
		        newImage.gameObject.SetActive(data.isNew);
            }
			// Each of the four listed rarities selects its own level text style. Any other rarity
			// value leaves the style unchanged.
			if (data.rarity == (byte)HeroCardRarity.NORMAL)
			{
				UITextExtensions.SetStyle(levelText, UITextStyleType.HERO_LEVEL_0);
			}
			else if (data.rarity == (byte)HeroCardRarity.GOLD)
			{
				UITextExtensions.SetStyle(levelText, UITextStyleType.HERO_LEVEL_1);
			}
			else if (data.rarity == (byte)HeroCardRarity.PRIMARY)
			{
				UITextExtensions.SetStyle(levelText, UITextStyleType.HERO_LEVEL_2);
			}
			else if (data.rarity == (byte)HeroCardRarity.MIDDLE)
			{
				UITextExtensions.SetStyle(levelText, UITextStyleType.HERO_LEVEL_3);
			}
			levelText.text = APIGame.LOC_TEXT("HEROES_VIEW_006") + " " + data.level;
			data.SetIcon(heroImage);
			UIUtils.SetSprite(frameImage, data.borderImage);
			UIUtils.SetSprite(levelBG, "hero_level_bg_0");
			UIUtils.SetSprite(attackTypeImage, data.attackTypeImage);
			SetProgressBar(data);
		}

        private void SetProgressBar(HeroCardVO vo)
        {
			// When upgradeRequired is null, the amount is shown over a localized text instead of a
			// target, the level-up icon is hidden and the first fill sprite is used.
			if (vo.upgradeRequired != null)
			{
				progressBar.maxValue = vo.upgradeRequired.consume;
				progressBar.value = vo.amount;
				amountText.text = string.Format("{0}/{1}", vo.amount, vo.upgradeRequired.consume);
				// For example, with amount 3 and consume 10 the text reads "3/10" and the "_3"
				// sprites are used; with amount 10 or more the "_2" sprites are used.
				if (vo.amount < vo.upgradeRequired.consume)
				{
					UIUtils.SetSprite(progressBar.fillRect.GetComponent<Image>(), "progress_1_3");
					UIUtils.SetSprite(levelUpImage, "icon_up_3");
				}
				else
				{
					UIUtils.SetSprite(progressBar.fillRect.GetComponent<Image>(), "progress_1_2");
					UIUtils.SetSprite(levelUpImage, "icon_up_2");
				}
			}
			else
			{
				progressBar.maxValue = progressBar.value;
				amountText.text = string.Format("{0}/{1}", vo.amount, APIGame.LOC_TEXT("HEROES_VIEW_003"));
				levelUpImage.gameObject.SetActive(false);
				UIUtils.SetSprite(progressBar.fillRect.GetComponent<Image>(), "progress_1_1");
			}
			
        }
	}

	public class GuildRequstVo
	{
	}
}
