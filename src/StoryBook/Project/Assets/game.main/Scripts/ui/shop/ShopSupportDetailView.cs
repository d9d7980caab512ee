/*
 * A dialog for buying a gold pack or fitness with crystals. Init binds widgets and sets the static
 * labels. RefreshData stores the ShopSupportVO and fills the title, icon, amount and cost. The buy
 * button closes the dialog and checks the crystal balance against the cost. It then sends either a
 * coin request for the VO's slot or a fitness request. Each success callback shows the reward, and
 * the gold route also triggers a drop effect and analytics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopSupportDetailView : MiddleDialog
{
	public const string UI_RES_NAME = "ShopSupportDetailPanel";

	private Button _closeBtn;

	private Button _buyBtn;

	private Image _goodsImage;

	private UIText _titleText;

	private UIText _buyBtnLabel;

	private UIText _availableText;

	private IconText _goodsAmountText;

	private IconText _costLabel;

	private ShopViewModel _viewModel;

	private ShopSupportVO _supportVo;

	public GameObject triggerGameObject;

	public override void Init()
	{
		base.Init();
		_viewModel = APIGame.viewModelManager.shopViewModel;
		InitCompnent();
		InitStaticalLabel();
	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);
		_supportVo = (data as ShopSupportVO);
		UpdateTitleText();
		UpdateGoodsImage();
		UpdateGoodsAmountText();
		UpdateCostLabel();
	}

	private void UpdateTitleText()
	{
		_titleText.text = _supportVo.name;
	}

	private void UpdateGoodsImage()
	{
		UIUtils.SetSprite(_goodsImage, _supportVo.goodsIcon, null);
	}

	private void UpdateGoodsAmountText()
	{
		_goodsAmountText.text = APIGame.LOC_TEXT("ARTICLE_VALUE_01", _supportVo.goodsTinyIcon, _supportVo.amount);
	}

	private void UpdateCostLabel()
	{
		// The cost is followed by an inline image tag for the currency icon at 0.8 scale; a cost
		// of 50 gives "50" followed by that tag.
		_costLabel.text = StringUtils.fmt("$<1><img src=$<2> scale=0.8/>", _supportVo.cost, _supportVo.currencyIcon);
		_costLabel.StyleType = UITextStyleType.STYLE_HIGHLIGHT;
	}

	private void BuyShopSupport(GameObject go)
	{
		Close(null);
		// Both routes need enough crystals for the cost; otherwise the not-enough tip is shown
		// with that cost.
		bool flag = GameData.actor.CheckCrystal(_supportVo.cost);
		if (flag)
		{
			// A positive solt selects the coin slot to buy. Zero or less buys fitness instead.
			if (_supportVo.solt > 0)
			{
				_viewModel.SendBuyCoinsRequest(_supportVo.solt, delegate
				{
					// The amount is cast to int for the reward VO that the mail module displays.
					ItemRewardCustomVo obj2 = new ItemRewardCustomVo
					{
						itemRewardCustomType = ItemRewardCustomType.gold,
						amount = (int)_supportVo.amount
					};
					APIGame.moduleManager.DispaterEventToModule("MailModule", "MailModule_ItemReward_show", new List<ItemRewardCustomVo>
					{
						obj2
					});
					GamePruduct gamePruduct = new GamePruduct
					{
						startGO = ((!(triggerGameObject != null)) ? APIGame.viewManager.GetView<ShopTotalView>().gameObject.transform.position : triggerGameObject.transform.position),
						data = new List<ItemRewardCustomVo>
						{
							obj2
						}
					};
					GameData.actor.Notify("PRODUCT_DROP", gamePruduct);
					// Analytics for gold purchases are sent inside the success callback, after the
					// reward is shown; the fitness route sends none.
					APIGame.ddnaManager.SendUserAction("money", "buygold", _supportVo.cost.ToString(), GameData.actor.level.ToString(), _supportVo.solt.ToString());
					FBAnalytics.LogSpentCreditsEvent(2, "0", "buygold", (int)_supportVo.cost);
				});
			}
			else
			{
				_viewModel.SendBuyFitness(delegate
				{
					ItemRewardCustomVo obj = new ItemRewardCustomVo
					{
						itemRewardCustomType = ItemRewardCustomType.food,
						amount = (int)_supportVo.amount
					};
					APIGame.moduleManager.DispaterEventToModule("MailModule", "MailModule_ItemReward_show", new List<ItemRewardCustomVo>
					{
						obj
					});
				});
			}
		}
		else
		{
			UIUtils.ShowCrystalNotEnoughTipWindow(_supportVo.cost, null);
		}
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_closeBtn).onClick = Close;
		UIEventTrigger.Get(_buyBtn).onClick = BuyShopSupport;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_closeBtn).onClick = null;
		UIEventTrigger.Get(_buyBtn).onClick = null;
	}

	private void InitCompnent()
	{
		_titleText = (uiComponents.texts[0] as UIText);
		_availableText = (uiComponents.texts[1] as UIText);
		_goodsAmountText = (uiComponents.texts[2] as IconText);
		_goodsAmountText.SetStyle(UITextStyleType.STYLE_BEIGE_BOLD);
		_goodsImage = uiComponents.images[0];
		_closeBtn = uiComponents.buttons[0];
		_buyBtn = uiComponents.buttons[1];
		UIComponents component = _buyBtn.GetComponent<UIComponents>();
		_buyBtnLabel = (component.texts[0] as UIText);
		_costLabel = (component.texts[1] as IconText);
		_costLabel.SetStyle(UITextStyleType.STYLE_HIGHLIGHT);
		// This label and the buy label are set once at Init and are not refreshed with the data.
		_availableText.text = APIGame.LOC_TEXT("SHOP_TEXT_19");
	}

	private void InitStaticalLabel()
	{
		_buyBtnLabel.text = APIGame.LOC_TEXT("BUTTON_008");
	}
}
