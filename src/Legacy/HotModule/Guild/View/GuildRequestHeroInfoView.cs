/*
 * A small dialog that shows one hero card and lets the player either request a guild donation for
 * it or open the subscription view. RefreshData stores the HeroCardVO and decides whether the
 * membership button is visible. OnEnter then reads that stored card to fill the three card images,
 * so RefreshData has to run before OnEnter. Both action buttons close the dialog before doing
 * their work. A payment-progress event greys or restores the membership button.
 */
using superFunction;
using UnityEngine;
using UnityEngine.UI;

public class GuildRequestHeroInfoView : SmallDialog
{
	//UI 名
	public const string UI_RES_NAME = "GuildRequestHeroInfoPanel";
	private UIButton _okButton;
	private UIButton _membershipButton;
	private UIButton _closeButton;
	private UIText _titleText;
	private UIText _ewaiqingqiuText;
	private UIText _okText;
	private GameObject _cardItem;
	/// <summary>
	/// Assigned only in RefreshData through an "as" cast, so data passed to this view must be a
	/// HeroCardVO; OnEnter and OnOkButtonClick dereference it directly.
	/// </summary>
	private HeroCardVO _vo;

	public GuildRequestHeroInfoView()
	{
	}

	public override void Init()
	{
		base.Init();
		InitCompnent();
	    _titleText.text = APIGame.LOC_TEXT("GUILD_REQUEST_TEXT_001");
        _okText.text = APIGame.LOC_TEXT("BUTTON_011");
        _ewaiqingqiuText.text = APIGame.LOC_TEXT("GUILD_REQUEST_TEXT_002");
        // The bool carried by the "MEMBERSHIP_DURING_PAYMENT" event reaches
        // MembershipPurchaseCancel as its disable argument.
        SuperFunction.Instance.AddEventListener<bool>(APIGame.Instance().gameObject, "MEMBERSHIP_DURING_PAYMENT", MembershipPurchaseCancel);
    }

	private void InitCompnent()
	{
		// These slot indexes must match the order of the prefab's UIComponents arrays; the card
		// item is objs[1], not objs[0].
		_okButton = uiComponents.buttons[0] as UIButton;
		_membershipButton = uiComponents.buttons[1] as UIButton;
		_closeButton = uiComponents.buttons[2] as UIButton;
		_titleText = uiComponents.texts[0] as UIText;
		_ewaiqingqiuText = uiComponents.texts[1] as UIText;
		_okText = uiComponents.texts[2] as UIText;
		_cardItem = uiComponents.objs[1];
	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);
		this._vo = data as HeroCardVO;

		// The membership button is offered only to players who fail the GUILD_DONATION membership
		// check.
		if (GameUtil.CheckMemberShip(MembershipParams.GUILD_DONATION))
		{
			_membershipButton.gameObject.SetActive(false);
		}
		else
		{
			_membershipButton.gameObject.SetActive(true);
		}
    }

	public override void OnEnter()
	{
		base.OnEnter();
		UIComponents ui = _cardItem.GetComponent<UIComponents>();
		UIUtils.SetSprite(ui.images[0], _vo.headerImage);
		UIUtils.SetSprite(ui.images[1], _vo.borderImage);
		UIUtils.SetSprite(ui.images[2], _vo.attackTypeImage);
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_okButton).onClick = OnOkButtonClick;
		UIEventTrigger.Get(_membershipButton).onClick = OnMembershipButtonClick;
		UIEventTrigger.Get(_closeButton).onClick = Close;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_okButton).onClick = null;
		UIEventTrigger.Get(_closeButton).onClick = null;
		UIEventTrigger.Get(_membershipButton).onClick = null;
    }

	private void OnOkButtonClick(GameObject obj)
	{
		// The dialog closes first, then the donation request is sent with the stored card's id.
		Close(null);
		APIGame.viewModelManager.guildViewModel.RequestDonation(_vo.id);
	}

	private void OnMembershipButtonClick(GameObject obj)
	{
		Close(null);
		APIGame.viewManager.ShowView<SubscriptionView>(MembershipParams.GUILD_DONATION);
	}

	private void MembershipPurchaseCancel(int _index, bool disable)
	{
		// disable true greys the button while a payment is in progress, and false restores it.
		UIUtils.SetButtonGray(_membershipButton, disable);
	}
}
