/*
 * Renders one daily-deal tile in the shop: a card, currency or chest offer, or a locked slot.
 * InitComponent finds the four child panels by fixed indexes in the UIComponents arrays. It also
 * hooks a click that hands the bound data object to callback. UpdatePrafab(ActorGoodsDetailVO)
 * hides every panel, then reward.targetType picks one of three private fillers, each applying the
 * same purchased, free and priced rules; UpdatePrafab(Goods) shows the lock panel instead. The
 * tile's own transform scale and the _itemBg sprite are shared by every branch, so each update
 * resets them before choosing a state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopDailyDeal : CustormComponent
{
	private GameObject _cardDeal;
	private GameObject _crystalDeal;
	private GameObject _chestDeal;
	private GameObject _lock;

	private UIComponents _cardUiComponents;
	private UIComponents _crystalUiComponents;
	private UIComponents _chestUiComponents;
	private UIComponents _lockuUiComponents;
	
	private Image _itemBg;

	private UIText _cardNameText;
	private UIText _cardRarityText;
	private UIText _cardPurchasedText;
	private UIText _cardFreeText;
	private UIText _cardAmount;
	private IconText _cardCostText;
	private Image _cardCoinsBG;
	private StaticalCard _staticalCard;
	private HeroUpgradeProgressbar _progressbar;
	private GameObject _cardUpgradeItem;
	private GameObject _mercenaryItem;
	
	private UIText _crystalNameText;
	private UIText _crystalFreeText;
	private UIText _crystalPurchasedText;
	private UIText _crystalNumText;
	private IconText _crystalCostText;
	private Image _crystalCoinsBG;
	private Image _crystalImage;

	private UIText _chestNameText;
	private UIText _chestText;
	private UIText _chestPurchasedText;
	private UIText _chestFreeText;
	private IconText _chestCostText;
	private Image _chestCoineBG;
	private Image _chestImage;

	private UIText _lockText;

	/// <summary>
	/// Called on click with shopDailyDeal, which is an ActorGoodsDetailVO or a Goods depending on
	/// which UpdatePrafab ran last, so a handler has to check the type it receives.
	/// </summary>
	public System.Action<object, GameObject> callback;
	
	/// <summary>
	/// Finds every child widget by position: uiComponents.objs 0 to 3 are the card, crystal, chest
	/// and lock panels. Each panel's own UIComponents holds its texts and images in a
	/// panel-specific order; for example the free label is texts[4] on the card and chest but
	/// texts[1] on the crystal. Reordering children in the prefab breaks these lookups.
	/// </summary>
	protected override void InitComponent()
	{
		_itemBg = uiComponents.images[0];
		
		_cardDeal = uiComponents.objs[0];
		_cardUiComponents = _cardDeal.GetComponent<UIComponents>();

		_cardNameText = _cardUiComponents.texts[0] as UIText;
		_cardRarityText = _cardUiComponents.texts[1] as UIText;
		_cardCostText = _cardUiComponents.texts[2] as IconText;
		_cardPurchasedText = _cardUiComponents.texts[3] as UIText;
		_cardFreeText = _cardUiComponents.texts[4] as UIText;
		_cardAmount = _cardUiComponents.texts[5] as UIText;
		_cardCoinsBG = _cardUiComponents.images[0];

		_cardUpgradeItem = _cardUiComponents.objs[0];
		_mercenaryItem = _cardUiComponents.objs[1];

		// StaticalCard and HeroUpgradeProgressbar are added at runtime and initialized at once,
		// before UpdateMercenary can call UpdatePrafab on them.
		_staticalCard = _mercenaryItem.AddComponent<StaticalCard>();
		_staticalCard.Initialize();

		_progressbar = _cardUpgradeItem.AddComponent<HeroUpgradeProgressbar>();
		_progressbar.Initialize();
		
		_crystalDeal = uiComponents.objs[1];
		_crystalUiComponents = _crystalDeal.GetComponent<UIComponents>();

		_crystalNameText = _crystalUiComponents.texts[0] as UIText;
		_crystalFreeText = _crystalUiComponents.texts[1] as UIText;
		_crystalCostText = _crystalUiComponents.texts[2] as IconText;
		_crystalPurchasedText = _crystalUiComponents.texts[3] as UIText;
		_crystalNumText = _crystalUiComponents.texts[4] as UIText;
		_crystalCoinsBG = _crystalUiComponents.images[0];
		_crystalImage = _crystalUiComponents.images[1];
		
		_chestDeal = uiComponents.objs[2];
		_chestUiComponents = _chestDeal.GetComponent<UIComponents>();

		_chestNameText = _chestUiComponents.texts[0] as UIText;
		_chestText = _chestUiComponents.texts[1] as UIText;
		// The chest panel's second text is hidden here and no other code in this class touches it
		// again.
		_chestText.gameObject.SetActive(false);
		_chestCostText = _chestUiComponents.texts[2] as IconText;
		_chestPurchasedText = _chestUiComponents.texts[3] as UIText;
		_chestFreeText = _chestUiComponents.texts[4] as UIText;
		_chestCoineBG = _chestUiComponents.images[0];
		_chestImage = _chestUiComponents.images[1];
		
		_lock = uiComponents.objs[3];
		_lockuUiComponents = _lock.GetComponent<UIComponents>();

		_lockText = _lockuUiComponents.texts[0] as UIText;

		// The purchased and free labels use the same localized strings on all three panels and
		// never change, so they are set once here rather than on every update.
		_cardPurchasedText.text = APIGame.LOC_TEXT("SHOP_TEXT_51");
		_crystalPurchasedText.text = APIGame.LOC_TEXT("SHOP_TEXT_51");
		_chestPurchasedText.text = APIGame.LOC_TEXT("SHOP_TEXT_51");

		_cardFreeText.text = APIGame.LOC_TEXT("SHOP_TEXT_52");
		_crystalFreeText.text = APIGame.LOC_TEXT("SHOP_TEXT_52");
		_chestFreeText.text = APIGame.LOC_TEXT("SHOP_TEXT_52");
		
		_cardCostText.SetStyle(UITextStyleType.SHOP_TEXT_12);
		_crystalCostText.SetStyle(UITextStyleType.SHOP_TEXT_12);
		_chestCostText.SetStyle(UITextStyleType.SHOP_TEXT_12);
		
		// The click goes through the scroll-rect-aware trigger; nothing is sent while callback is
		// unset.
		UIEventTriggerInScrollRect.Get(this).onClick = (GameObject p)=>{
			if (callback != null)
			{
				callback(shopDailyDeal, gameObject);
			}
		};

	}
	
	private ActorGoodsDetailVO _actorGoodsDetailVO;
	
	/// <summary>
	/// Holds whichever model the tile was last bound to; this is the object callback receives.
	/// </summary>
	public object shopDailyDeal;

	/// <summary>
	/// Binds a live deal. reward.targetType 1 fills the card panel, 4 the currency panel and 8 the
	/// chest panel; any other value leaves all four panels hidden with only the background showing.
	/// </summary>
	public void UpdatePrafab(ActorGoodsDetailVO actorGoodsDetailVO)
	{
		shopDailyDeal = actorGoodsDetailVO;
		// Resets the background's look before a live deal is drawn, because the same tile may
		// earlier have been bound to a Goods, and that path darkens _itemBg.
		UIUtils.UnGreyImage(_itemBg);
		
		// Every panel is hidden first, so only the one the chosen filler enables stays visible.
		_cardDeal.SetActive(false);
		_crystalDeal.SetActive(false);
		_chestDeal.SetActive(false);
		_lock.SetActive(false);

		switch (actorGoodsDetailVO.reward.targetType)
		{
			case 1:
				UpdateMercenary(actorGoodsDetailVO);
				break;
			case 4:
				UpdateCurrency (actorGoodsDetailVO);
				break;
			case 8:
				UpdateChest (actorGoodsDetailVO);
				break;
		}
	}

	/// <summary>
	/// Fills the card panel from the mercenary config found by reward.targetId.
	/// </summary>
	private void UpdateMercenary(ActorGoodsDetailVO actorGoodsDetailVO)
	{
		_cardDeal.SetActive(true);

		var mercenary = DataHelper.GetMercenary(actorGoodsDetailVO.reward.targetId);
		var staticalCardVO = StaticalCardVO.Initialize(mercenary);
		_staticalCard.UpdatePrafab(staticalCardVO);
		
		var actorMercenary = GameData.actor.GetActorMercenary(mercenary.id);
		// The progress bar uses the player's own mercenary when one exists and falls back to the
		// base config, so an unowned hero still gets a bar.
		var upgradeVo = actorMercenary!=null ? UpgradeVO.Initialize(actorMercenary) : UpgradeVO.Initialize(mercenary);
		_progressbar.UpdatePrafab(upgradeVo);
		
		_cardNameText.text = mercenary.name;

		// Example: an amount of 3 shows as "x3".
		_cardAmount.text = "x" + actorGoodsDetailVO.reward.amount;
		
		// The four rarity checks are independent of each other; a rarity outside them leaves the
		// label's style and text from the previous binding.
		if(mercenary.rarity == (int) MercenaryRarity.NORMAL)
		{
			_cardRarityText.StyleType = UITextStyleType.HERO_TEXT_115;
			_cardRarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_004");
		}
		
		if(mercenary.rarity == (int) MercenaryRarity.RARE)
		{
			_cardRarityText.StyleType = UITextStyleType.HERO_TEXT_16;
			_cardRarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_005");
		}
		
		if(mercenary.rarity == (int) MercenaryRarity.EXCELLENT)
		{
			_cardRarityText.StyleType = UITextStyleType.HERO_TEXT_113;
			_cardRarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_006");
		}
		
		if(mercenary.rarity == (int) MercenaryRarity.EPIC)
		{
			_cardRarityText.StyleType = UITextStyleType.HERO_TEXT_111;
			_cardRarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_007");
		}

		// Scale goes back to 1 because a free deal enlarges the tile to 1.1 and the same tile may
		// be bound again.
		transform.localScale = new Vector3(1,1,1);
		
        // Status 1 is tested before price, so a purchased free deal shows as purchased, not free,
        // and keeps scale 1.
        if(actorGoodsDetailVO.status == 1)
        {
	        UIUtils.SetSprite(_itemBg, "shop_item_bg");
	        _cardFreeText.gameObject.SetActive(false);
	        _cardCoinsBG.gameObject.SetActive(false);
	        _cardPurchasedText.gameObject.SetActive(true);
	        
	        _staticalCard.Grey();
		}
        else if(actorGoodsDetailVO.config.price.value == 0)
        {
	        _cardFreeText.gameObject.SetActive(true);
	        UIUtils.SetSprite(_itemBg, "shop_item_bg2");
	        _cardCoinsBG.gameObject.SetActive(false);
	        _cardPurchasedText.gameObject.SetActive(false);
	        
	        _staticalCard.UnGrey();

	        transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		}
        else
        {
	        UIUtils.SetSprite(_itemBg, "shop_item_bg");
	        _cardFreeText.gameObject.SetActive(false);
	        _cardCoinsBG.gameObject.SetActive(true);
	        _cardPurchasedText.gameObject.SetActive(false);
	        
	        // $<1> takes the price and $<2> the currency's tiny icon; for example, a price of 50
	        // gives the number 50 followed by an inline icon image at 0.8 scale.
	        _cardCostText.text = "$<1><img src=$<2> scale=0.8/>".fmt(actorGoodsDetailVO.config.price.value, actorGoodsDetailVO.config.currency.resource.tinyIcon);
	        
	        _staticalCard.UnGrey();
	        
        }

	}

	/// <summary>
	/// Applies the same three-state rules as UpdateMercenary, using the money config for
	/// reward.targetId; this path has no card to grey.
	/// </summary>
	private void UpdateCurrency(ActorGoodsDetailVO actorGoodsDetailVO)
	{
		_crystalDeal.SetActive(true);
		var goodsMoney = DataHelper.GetGoodsMoneyConfig(actorGoodsDetailVO.reward.targetId);
		 
		UIUtils.SetSprite(_crystalImage, goodsMoney.resource.icon);
		_crystalNameText.text = goodsMoney.name;
		// Unlike the card panel, the amount is shown as a plain number with no x prefix.
		_crystalNumText.text = actorGoodsDetailVO.reward.amount.ToString();
		
		transform.localScale = new Vector3(1,1,1);
		 
		if (actorGoodsDetailVO.status == 1)
		{
			UIUtils.SetSprite(_itemBg, "shop_item_bg");
			_crystalFreeText.gameObject.SetActive(false);
			_crystalCoinsBG.gameObject.SetActive(false);
			_crystalPurchasedText.gameObject.SetActive(true);
		}
		else if(actorGoodsDetailVO.config.price.value == 0)
		{
			_crystalFreeText.gameObject.SetActive(true);
			UIUtils.SetSprite(_itemBg, "shop_item_bg2");
			_crystalCoinsBG.gameObject.SetActive(false);
			_crystalPurchasedText.gameObject.SetActive(false);

			transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		}
		else
		{
			UIUtils.SetSprite(_itemBg, "shop_item_bg");
			_crystalFreeText.gameObject.SetActive(false);
			_crystalCoinsBG.gameObject.SetActive(true);
			_crystalPurchasedText.gameObject.SetActive(false);
			
			_crystalCostText.text = "$<1><img src=$<2> scale=0.8/>".fmt(actorGoodsDetailVO.config.price.value,
				actorGoodsDetailVO.config.currency.resource.tinyIcon);
		}
	}
	
	/// <summary>
	/// Applies the same three-state rules, but the chest is found by reward.targetCode rather than
	/// targetId.
	/// </summary>
	private void UpdateChest(ActorGoodsDetailVO actorGoodsDetailVO)
	{
		_chestDeal.SetActive(true);
		var chest = DataHelper.GetChest(actorGoodsDetailVO.reward.targetCode);
		
		UIUtils.SetSprite(_chestImage, chest.resource.image);
		_chestNameText.text = chest.name;

		transform.localScale = new Vector3(1,1,1);
		 
		if (actorGoodsDetailVO.status == 1)
		{
			UIUtils.SetSprite(_itemBg, "shop_item_bg");
			_chestFreeText.gameObject.SetActive(false);
			_chestCoineBG.gameObject.SetActive(false);
			_chestPurchasedText.gameObject.SetActive(true);
		}
		else if(actorGoodsDetailVO.config.price.value == 0)
		{
			_chestFreeText.gameObject.SetActive(true);
			UIUtils.SetSprite(_itemBg, "shop_item_bg2");
			_chestCoineBG.gameObject.SetActive(false);
			_chestPurchasedText.gameObject.SetActive(false);

			transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		}
		else
		{
			UIUtils.SetSprite(_itemBg, "shop_item_bg");
			_chestFreeText.gameObject.SetActive(false);
			_chestCoineBG.gameObject.SetActive(true);
			_chestPurchasedText.gameObject.SetActive(false);
			
			_chestCostText.text = "$<1><img src=$<2> scale=0.8/>".fmt(actorGoodsDetailVO.config.price.value,
				actorGoodsDetailVO.config.currency.resource.tinyIcon);
		}
	}

	/// <summary>
	/// Binds a slot that is not yet open: only the lock panel shows, the background gets the normal
	/// sprite and is darkened, and the label is SHOP_TEXT_50 filled with goods.requiredLevel.
	/// </summary>
	public void UpdatePrafab(Goods goods)
	{
		// Scale is reset here because this path never reaches the fillers that normally do it.
		transform.localScale = new Vector3(1, 1, 1);
		shopDailyDeal = goods;
		
		_cardDeal.SetActive(false);
		_crystalDeal.SetActive(false);
		_chestDeal.SetActive(false);
		_lock.SetActive(true);
		UIUtils.SetSprite(_itemBg, "shop_item_bg");
		UIUtils.DarkImage(_itemBg);
		_lockText.text = APIGame.LOC_TEXT("SHOP_TEXT_50",goods.requiredLevel);
	}
}
