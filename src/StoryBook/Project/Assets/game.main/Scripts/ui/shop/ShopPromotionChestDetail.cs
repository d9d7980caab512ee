/*
 * Displays one promoted chest and handles its purchase. Init caches the shop view model and binds
 * widgets by their fixed slots in uiComponents. RefreshData wraps the promotion in a ShopChestVO
 * and fills the award box, price label and legendary-chance row. OnEnter then loads the chest
 * model from that VO, so RefreshData must run first. The buy button closes the dialog and routes
 * the purchase by price type and currency id.
 */
using System;
using game.views.customComponent;
using UnityEngine;
using UnityEngine.UI;

public class ShopPromotionChestDetail : MiddleDialog
{
	public const string UI_RES_NAME = "ShopChestDetailPanel";

	public Button _closeBtn;

	public Button _buyBtn;

	public Camera _rtCamera;

	public GameObject _chestPos;

	public ChestAnimationController _chestAC;

	public UIText _buyBtnLabel;

	public IconText _costLabel;

	public string _chestName;

	public ShopChestVO _chestVo;

	public ShopPromotionSpecialVO promotion;

	public GeneralAwardBox _generalAwardBox;

	public ShopViewModel _viewModel;

	public UIText _legendaryText;

	public Image _legendaryBg;

	public Image _legendaryImage;

	public override void Init()
	{
		base.Init();
		_viewModel = APIGame.viewModelManager.shopViewModel;
		InitCompnent();
	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);
		// Null data returns before anything is replaced, so the previous promotion and _chestVo
		// stay in place and OnEnter loads the earlier chest, or none if no data has ever been set.
		if (data == null)
		{
			return;
		}
		promotion = (data as ShopPromotionSpecialVO);
		_chestVo = ShopChestVO.Initialize(promotion);
		UpdateGeneralAwardBox();
		UpdateCostLabel();
		UpdateLegendaryChance();
	}

	public override void OnEnter()
	{
		base.OnEnter();
		ChangeChestAnimation();
	}

	public virtual void ChangeChestAnimation()
	{
		// The model from an earlier entry is destroyed first; without this, each OnEnter would add
		// another chest under _chestPos.
		if (_chestAC != null)
		{
			UnityEngine.Object.Destroy(_chestAC.gameObject);
		}
		_chestName = _chestVo.goodsIcon;
		// The factory passes the loaded instance to this callback. SetParent with
		// worldPositionStays false keeps the model's local layout under _chestPos. The FontUI
		// layer matches _rtCamera's culling mask. The new controller reuses the prefab's Animator
		// and starts in the stand state.
		Action<GameObject> callBack = delegate(GameObject obj)
		{
			obj.transform.SetParent(_chestPos.transform, false);
			TransfromUtils.SetTransforLayer(obj, "FontUI", true);
			Animator component = obj.GetComponent<Animator>();
			_chestAC = obj.AddComponent<ChestAnimationController>();
			_chestAC.animator = component;
			_chestAC.ChestState = ChestState.stand;
		};
		gameObjectFactory.GameObjectFactory.Instance.GetGameObject(_chestName, callBack);
	}

	private void UpdateGeneralAwardBox()
	{
		_generalAwardBox.UpdatePrafab(_chestVo.awardVO);
	}

	private void UpdateCostLabel()
	{
		// A non-IAP promotion with amount 0 shows the localized label instead of a price. An IAP
		// promotion always shows the VO's cost text, even at zero.
		if (promotion.priceType != "iap" && promotion.money.amount == 0L)
		{
			_costLabel.text = APIGame.LOC_TEXT("SHOP_TEXT_52");
		}
		else
		{
			_costLabel.text = _chestVo.costText;
		}
		_costLabel.StyleType = UITextStyleType.STYLE_HIGHLIGHT;
	}

	private void UpdateLegendaryChance()
	{
		// The row is shown only for a positive chance, which is passed as the format argument of
		// the localized text; zero or less hides it.
		if (_chestVo.chest.legendaryChance > 0)
		{
			_legendaryBg.gameObject.SetActive(true);
			_legendaryText.text = APIGame.LOC_TEXT("OPEN_CHEST_007", _chestVo.chest.legendaryChance);
			UIUtils.SetSprite(_legendaryImage, "arena_card_4", null);
		}
		else
		{
			_legendaryBg.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Widgets are read by index from the prefab's uiComponents lists, so these slots must match
	/// the panel layout. The replace-chest subclass overrides this with the same slots plus extra
	/// ones.
	/// </summary>
	public virtual void InitCompnent()
	{
		_closeBtn = uiComponents.buttons[0];
		_buyBtn = uiComponents.buttons[1];
		_rtCamera = uiComponents.objs[1].GetComponent<Camera>();
		_chestPos = uiComponents.objs[2];
		// Raising 2 to the layer index gives a single-bit mask, so the camera draws only FontUI; a
		// layer index of 8 gives a mask of 256.
		_rtCamera.cullingMask = (int)Math.Pow(2.0, LayerMask.NameToLayer("FontUI"));
		UIComponents component = _buyBtn.GetComponent<UIComponents>();
		_costLabel = (component.texts[1] as IconText);
		_costLabel.SetStyle(UITextStyleType.STYLE_HIGHLIGHT);
		_generalAwardBox = uiComponents.objs[0].AddComponent<GeneralAwardBox>();
		_generalAwardBox.Initialize();
		_legendaryText = (uiComponents.texts[1] as UIText);
		_legendaryBg = uiComponents.images[0];
		_legendaryImage = uiComponents.images[1];
	}

	/// <summary>
	/// The dialog closes before the purchase is routed. IAP promotions pass the whole special VO,
	/// while currency purchases pass the inner promotion after a balance check. Currency 91 checks
	/// gold and currency 92 checks crystals. Any other id only closes the dialog.
	/// </summary>
	private void BuyShopChest(GameObject go)
	{
		Close(null);
		if (promotion.priceType == "iap")
		{
			_viewModel.BuyPromotion(promotion);
			return;
		}
		if (promotion.money.currency.id == 91)
		{
			bool flag = GameData.actor.CheckGold(promotion.money.amount);
			if (flag)
			{
				_viewModel.BuyPromotion(promotion.promotion);
			}
			else
			{
				UIUtils.ShowGoldNotEnoughTipWindow();
			}
			return;
		}
		if (promotion.money.currency.id == 92)
		{
			bool flag2 = GameData.actor.CheckCrystal(promotion.money.amount);
			if (flag2)
			{
				_viewModel.BuyPromotion(promotion.promotion);
				// Analytics are sent only on the crystal route, and only once the balance check
				// has passed.
				APIGame.ddnaManager.SendUserAction("money", "purchase", promotion.money.amount.ToString(), GameData.actor.level.ToString(), promotion.promotion.id.ToString());
				FBAnalytics.LogSpentCreditsEvent(2, "0", "purchase", (int)promotion.money.amount);
			}
			else
			{
				UIUtils.ShowCrystalNotEnoughTipWindow(promotion.money.amount, null);
			}
		}
	}

	public override void AddListener()
	{
		base.AddListener();
		// The handlers are assigned rather than added, so a subclass that sets onClick after
		// calling base replaces this buy handler.
		UIEventTrigger.Get(_closeBtn).onClick = Close;
		UIEventTrigger.Get(_buyBtn).onClick = BuyShopChest;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_closeBtn).onClick = null;
		UIEventTrigger.Get(_buyBtn).onClick = null;
	}
}
