/*
 * A chest-detail dialog for replaceable or choice chests, built on the promotion chest dialog. It
 * reuses the base refresh, pricing and legendary-chance logic. It binds extra replace labels, an
 * image and an info button. On entry it labels the chest by type. Its buy and info handlers
 * replace or extend the base ones.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopReplaceChestDetailView : ShopPromotionChestDetail
{
	public const string UI_RES_NAME = "ShopReplaceChestDetailPanel";

	public UIText _replaceText;

	public UIText _replaceDesc;

	public UIButton _infoButton;

	public Image _replaceImage;

	public override void Init()
	{
		base.Init();
	}

	/// <summary>
	/// Base InitCompnent is not called: its slot bindings are repeated here, and images[2],
	/// texts[2], texts[3] and buttons[2] are added for the replace widgets.
	/// </summary>
	public override void InitCompnent()
	{
		_closeBtn = uiComponents.buttons[0];
		_buyBtn = uiComponents.buttons[1];
		_rtCamera = uiComponents.objs[1].GetComponent<Camera>();
		_chestPos = uiComponents.objs[2];
		_rtCamera.cullingMask = (int)Math.Pow(2.0, LayerMask.NameToLayer("FontUI"));
		UIComponents component = _buyBtn.GetComponent<UIComponents>();
		_costLabel = (component.texts[1] as IconText);
		_costLabel.SetStyle(UITextStyleType.STYLE_HIGHLIGHT);
		_generalAwardBox = uiComponents.objs[0].AddComponent<game.views.customComponent.GeneralAwardBox>();
		_generalAwardBox.Initialize();
		_legendaryText = (uiComponents.texts[1] as UIText);
		_legendaryBg = uiComponents.images[0];
		_legendaryImage = uiComponents.images[1];
		_replaceImage = uiComponents.images[2];
		_replaceText = (uiComponents.texts[2] as UIText);
		_replaceDesc = (uiComponents.texts[3] as UIText);
		_infoButton = (uiComponents.buttons[2] as UIButton);
	}

	public override void OnEnter()
	{
		// base.OnEnter loads the chest model through the ChangeChestAnimation override before the
		// labels are set from the promotion.
		base.OnEnter();
		InitStaticalLabel();
	}

	public override void ChangeChestAnimation()
	{
		if (_chestAC != null)
		{
			UnityEngine.Object.Destroy(_chestAC.gameObject);
		}
		_chestName = _chestVo.goodsIcon;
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

	private void InitStaticalLabel()
	{
		// Card-replaceable chests get text formatted with the chest's params plus the "reelect"
		// sprite. Every other chest type is labelled as the one-of-two variant.
		if (promotion.promotion.chest.type == GameConstant.CHEST_TYPE_CARD_REPLACABLE)
		{
			_replaceText.text = APIGame.LOC_TEXT("SHOP_TEXT_78", promotion.promotion.chest.@params);
			_replaceDesc.text = APIGame.LOC_TEXT("SHOP_TEXT_79");
			UIUtils.SetSprite(_replaceImage, "reelect", null);
		}
		else
		{
			_replaceText.text = APIGame.LOC_TEXT("SHOP_TEXT_82");
			_replaceDesc.text = APIGame.LOC_TEXT("SHOP_TEXT_83");
			UIUtils.SetSprite(_replaceImage, "one_of_two", null);
		}
	}

	private void BuyShopReplaceChest(GameObject go)
	{
		Close(null);
		// The crystal balance is checked whatever the promotion's price type or currency id is,
		// and the buy request is sent with an empty completion callback.
		bool flag = GameData.actor.CheckCrystal(promotion.money.amount);
		if (flag)
		{
			_viewModel.BuyCRChestPromotion(promotion.promotion, delegate
			{
			});
			APIGame.ddnaManager.SendUserAction("money", "purchase", promotion.money.amount.ToString(), GameData.actor.level.ToString(), promotion.promotion.id.ToString());
			FBAnalytics.LogSpentCreditsEvent(2, "0", "purchase", (int)promotion.money.amount);
		}
		else
		{
			UIUtils.ShowCrystalNotEnoughTipWindow(promotion.money.amount, null);
		}
	}

	public override void AddListener()
	{
		// base.AddListener first sets the buy button to BuyShopChest, and this line then replaces
		// it, so the call order matters.
		base.AddListener();
		UIEventTrigger.Get(_infoButton).onClick = OnInfoButtonClick;
		UIEventTrigger.Get(_buyBtn).onClick = BuyShopReplaceChest;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_infoButton).onClick = null;
		UIEventTrigger.Get(_buyBtn).onClick = null;
	}

	private void OnInfoButtonClick(GameObject obj)
	{
		// The chest type is split the same way as in InitStaticalLabel: replaceable chests show
		// the replace rules, and everything else shows the one-of-two rules.
		if (promotion.promotion.chest.type == GameConstant.CHEST_TYPE_CARD_REPLACABLE)
		{
			UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT_N("RULES_REPLACE_CHEST"), null);
		}
		else
		{
			UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT_N("RULES_ONE_ON_TWO"), null);
		}
	}
}
