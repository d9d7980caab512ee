/*
 * Explains the guild-point cost of a missing hero card before a level-up. Init binds widgets by
 * index and sets the OK label once. RefreshData casts the payload to HeroDetailVO, and Refresh
 * writes the target level, the guild points that replace one card, the player's current guild
 * points and a card sprite picked by rarity. The OK button only closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroLevelUpGuildPointView : SmallDialog
{
	public  const string UI_RES_NAME    = "HeroLevelUpGuildPointPanel";
	private UIText	 	 _okText;
	private UIText 		 _titleText;
	private UIText		 _guildPointText;
	private UIText		 _cardNumText;
	private UIText		 _descriableText;
	private Image  		 _guildPointImage;
	private Image  		 _cardImage;
	private UIButton	 _okButton;
	private HeroDetailVO _heroDetailVO;


	public override void Init ()
	{
		base.Init ();
		InitComponent ();
	}

	private void InitComponent ()
	{
		_okText            = this.uiComponents.texts [0] as UIText;
		// Text indices do not follow field order: 0 OK, 1 description, 2 title, 3 guild points, 4
		// card count.
		_titleText         = this.uiComponents.texts [2] as UIText;
		_guildPointText    = this.uiComponents.texts [3] as UIText;
		_cardNumText       = this.uiComponents.texts [4] as UIText;
		_descriableText    = this.uiComponents.texts [1] as UIText;
		_guildPointImage   = this.uiComponents.images[0];
		_cardImage         = this.uiComponents.images[1];
		_okButton          = this.uiComponents.buttons[0] as UIButton;

		_okText.text       = APIGame.LOC_TEXT("BUTTON_011");
	}

	public override void RefreshData (object data)
	{
		base.RefreshData (data);
		_heroDetailVO = data as HeroDetailVO;
		Refresh(_heroDetailVO);

	}

	public override void AddListener ()
	{
		base.AddListener ();
		UIEventTrigger.Get(_okButton).onClick = Close;
	}

	public override void RemoveListener ()
	{
		base.RemoveListener ();
		UIEventTrigger.Get(_okButton).onClick = null;
	}

	private void Refresh(HeroDetailVO vo)
	{
		_titleText.text      = APIGame.LOC_TEXT("HERO_NEXT_LEVEL_INFORMATION_007",vo.level.level);
		// The exchange rate is the guild-point price of a single card, which is why the card count
		// beside it is fixed at one.
		_guildPointText.text = "x" + vo.upgradeRequired.guildPointExchangeRate;
		_cardNumText.text    = "x" + 1;
		_descriableText.text = APIGame.LOC_TEXT_N("HERO_NEXT_LEVEL_INFORMATION_008", GameData.actor.guildPoints);

		// The sprite name is built from rarity; for example, rarity 3 gives "card_limit_3".
		string resourceName  = "card_limit_"+vo.rarity;
		UIUtils.SetSprite(_cardImage,resourceName);
	}

}
