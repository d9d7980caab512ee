/*
 * Shows a limited-time shop promotion made of two awards and buys it. Init takes the shared shop
 * view model and caches components, including a progress bar added at runtime to each award card.
 * RefreshData stores the ShopPromotionSpecialVO, and Refresh then fills the cost and both cards. A
 * card shows upgrade progress when its award is not an item. The buy button closes the dialog and
 * routes the purchase by price type or currency id.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBuyTimeLimittedCardView : SmallDialog
{
	public const string UI_RES_NAME = "ShopBuyTimeLimittedCardPanel";

	private ShopViewModel _viewModel;

	private UIButton _clostButton;
	private UIButton _buyButton;
	private UIText _discriptionText;
	private IconText _buttonText;

	private GameObject _heroCard1;
	private UIText _heroNum1;
	private GameObject _heroCard2;
	private UIText _heroNum2;
	private UIText _heroNum1Name;
	private UIText _heroNum2Name;

	private HeroUpgradeProgressbar _progressbar1;
	private HeroUpgradeProgressbar _progressbar2;

	private Image _leftHeroImage;
	private Image _leftHeroFrame;
	private Image _rightHeroImage;
	private Image _rightHeroFrame;

	private ShopPromotionSpecialVO _promotionVo;

	public override void Init () {
		base.Init ();

		_viewModel = APIGame.viewModelManager.shopViewModel;

		InitComponent ();
	}

	private void InitComponent () {
		_clostButton = this.uiComponents.buttons [0] as UIButton;
		_buyButton = this.uiComponents.buttons [1] as UIButton;
		_discriptionText = this.uiComponents.texts [0] as UIText;
		_discriptionText.gameObject.SetActive (false);
		_buttonText = this.uiComponents.texts [1] as IconText;

		_heroCard1 = this.uiComponents.objs [0] ;
		// Each card has its own UIComponents list: texts[0] is the amount, images[0] the icon and
		// images[1] the frame.
		var _heroCard1Component = _heroCard1.GetComponent<UIComponents>();
		_heroNum1 = _heroCard1Component.texts [0] as UIText;
		_leftHeroImage = _heroCard1Component.images [0];
		_leftHeroFrame = _heroCard1Component.images [1];
		// The progress bar is attached to the card's first object and initialised here, before
		// Refresh uses it.
		_progressbar1 =	_heroCard1Component.objs [0].AddComponent <HeroUpgradeProgressbar>();
		_progressbar1.Initialize ();

		_heroCard2 = this.uiComponents.objs [1] ;
		var _heroCard2Component = _heroCard2.GetComponent<UIComponents>();
		_heroNum2 = _heroCard2Component.texts [0] as UIText;
		_rightHeroImage = _heroCard2Component.images [0];
		_rightHeroFrame = _heroCard2Component.images [1];
		_progressbar2 =	_heroCard2Component.objs [0].AddComponent <HeroUpgradeProgressbar>();
		_progressbar2.Initialize ();

		_heroNum1Name = this.uiComponents.texts [2] as UIText;
		_heroNum2Name = this.uiComponents.texts [3] as UIText;
	}

	public override void RefreshData (object data)
	{
		base.RefreshData (data);
		// A null payload returns early and keeps the previous promotion and display.
		if (data == null) {
			return;
		}

		_promotionVo = data as ShopPromotionSpecialVO;
		Refresh ();
	}

	private void Refresh () {
		// The cost text is set before the award check, so it shows even when the awards are not
		// usable.
		_buttonText.text = _promotionVo.costText;
		_buttonText.SetStyle (UITextStyleType.SHOP_PROMOTION_BUTTON);
		var awards = _promotionVo.promotion.awards;
		// Cards are filled only when there are exactly two awards, looked up by the keys "1" and
		// "2". Otherwise both cards keep their previous content.
		if (awards == null || awards.Count != 2) {
			return;
		}
		var awardOne = awards ["1"];
		_heroNum1.text = "x" + awardOne.amount;

		UIUtils.SetSprite (_leftHeroFrame, awardOne.border);

		UIUtils.SetSprite (_leftHeroImage, awardOne.resource.icon);

		// An item hides the progress bar and uses the award's own name. Any other target type is
		// treated as a mercenary whose name comes from the static data.
		if (awardOne.targetType == (int)AcquisitionType.ITEM) {
			_progressbar1.gameObject.SetActive (false);
			_heroNum1Name.text = awardOne.targetName;
		} else {
			_progressbar1.gameObject.SetActive (true);
			var actorMoncenary = GameData.actor.GetActorMercenary(awardOne.targetId);
			var moncenary = DataHelper.GetMercenary(awardOne.targetId);
			_heroNum1Name.text = moncenary.name;
			// Progress comes from the player's owned mercenary when there is one, and otherwise
			// from the static mercenary record, as for a hero not yet owned.
			var vo = actorMoncenary != null ? UpgradeVO.Initialize (actorMoncenary) : UpgradeVO.Initialize (moncenary);
			_progressbar1.UpdatePrafab(vo);
		}

		var awardTwo = awards ["2"];
		_heroNum2.text = "x" + awardTwo.amount;
		var moncenaryTwo = DataHelper.GetMercenary(awardTwo.targetId);
		_heroNum2Name.text = awardTwo.targetType == (int)(AcquisitionType.ITEM) ? awardTwo.targetName : moncenaryTwo.name;

		UIUtils.SetSprite (_rightHeroFrame, awardTwo.border);
		UIUtils.SetSprite (_rightHeroImage, awardTwo.resource.icon);
		if (awardTwo.targetType == (int)(AcquisitionType.ITEM)) {
			_progressbar2.gameObject.SetActive (false);
		} else {
			_progressbar2.gameObject.SetActive (true);
			var actorMoncenary = GameData.actor.GetActorMercenary(awardTwo.targetId);
			var moncenaryT = DataHelper.GetMercenary(awardTwo.targetId);
			var vo = actorMoncenary != null ? UpgradeVO.Initialize (actorMoncenary) : UpgradeVO.Initialize (moncenaryT);
			_progressbar2.UpdatePrafab(vo);
		}
	}

	public override void AddListener ()
	{
		base.AddListener ();
		UIEventTrigger.Get(_clostButton).onClick = OnCloseButtonClick;
		UIEventTrigger.Get(_buyButton).onClick = OnBuyButtonClick;
	}
	public override void RemoveListener ()
	{
		base.RemoveListener ();
		UIEventTrigger.Get(_clostButton).onClick = null;
		UIEventTrigger.Get(_buyButton).onClick = null;
	}

	private void OnCloseButtonClick(GameObject obj) {
		Close ();
	}

	private void OnBuyButtonClick(GameObject obj) {
		// The dialog closes before any balance check, so a failed check only shows a tip.
		Close ();
		// IAP promotions pass the whole VO. Currency 91 is checked against gold and currency 92
		// against crystal, and both of those pass only the inner promotion. Any other currency id
		// only closes the dialog.
		if (_promotionVo.priceType == "iap") {
			_viewModel.BuyPromotion (_promotionVo);
		} else if (_promotionVo.money.currency.id == 91) {
			var hasEnoughGold = GameData.actor.CheckGold(_promotionVo.money.amount);
			if (hasEnoughGold == true) {
				_viewModel.BuyPromotion (_promotionVo.promotion);
			} else {
				UIUtils.ShowGoldNotEnoughTipWindow ();
			}
		} else if (_promotionVo.money.currency.id == 92) {
			var hasEnoughCrystal = GameData.actor.CheckCrystal(_promotionVo.money.amount);
			if (hasEnoughCrystal == true) {
				_viewModel.BuyPromotion (_promotionVo.promotion);
				// Crystal purchases also send two spending events carrying the amount, the player
				// level and the promotion id.
				APIGame.ddnaManager.SendUserAction("money","purchase",_promotionVo.money.amount.ToString(),GameData.actor.level.ToString(),_promotionVo.promotion.id.ToString());
				FBAnalytics.LogSpentCreditsEvent(2,"0","purchase",(int)_promotionVo.money.amount);
			}
			else {
                UIUtils.ShowCrystalNotEnoughTipWindow(_promotionVo.money.amount);
            }
			
		}
		
	}
}
