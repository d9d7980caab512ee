/*
 * Shows a daily-deal currency pack. RefreshData takes the goods record and fills the icon, title
 * and amount from the goods money config found by the reward's target id, then builds the price
 * label. Buying closes the dialog, checks the balance in the configured currency, and on
 * completion hands the same record to ShopTotalView.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopDailyDealCrystalView : MiddleDialog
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
	private ActorGoodsDetailVO _actorGoodsDetailVo;

	public GameObject triggerGameObject;

	public override void Init() {
		base.Init();
		_viewModel = APIGame.viewModelManager.shopViewModel;

		// InitStaticalLabel must follow InitCompnent, because the buy button label it writes is
		// cached only there.
		InitCompnent();

		InitStaticalLabel();
	}

	public override void RefreshData(object data) {
		base.RefreshData(data);
		// data must be an ActorGoodsDetailVO, since both updates below read the field without
		// checks.
		_actorGoodsDetailVo = data as ActorGoodsDetailVO;
		
		UpdateText();
		UpdateCostLabel();
	}

	void UpdateText() {
		// The config is looked up by the reward's target id and supplies the icon and title. The
		// amount line instead uses the reward's own icon and amount.
		GoodsMoneyConfig gmc = DataHelper.GetGoodsMoneyConfig(_actorGoodsDetailVo.reward.targetId);
		UIUtils.SetSprite(_goodsImage, gmc.resource.icon);
		_titleText.text = gmc.name;
		_goodsAmountText.text = APIGame.LOC_TEXT("ARTICLE_VALUE_01", _actorGoodsDetailVo.reward.resource.tinyIcon, _actorGoodsDetailVo.reward.amount);

	}
	void UpdateCostLabel() {
		var currency = _actorGoodsDetailVo.config.currency;
		// A zero price shows localized text. Otherwise the price is followed by an inline currency
		// icon at 0.8 scale.
		if (_actorGoodsDetailVo.config.price.value == 0) {
			_costLabel.text = APIGame.LOC_TEXT("SHOP_TEXT_52");
		} else {
			_costLabel.text = StringUtils.fmt("$<1><img src=$<2> scale=0.8/>", _actorGoodsDetailVo.config.price.value, currency.resource.tinyIcon);
		}
		_costLabel.StyleType = UITextStyleType.UI_STYLE_123;
	}
	
	private void BuyShopSupport(GameObject go)
	{
		// Closing happens first. An insufficient balance therefore shows its tip window over a
		// closed dialog, and a currency id other than 91 or 92 just closes it.
		Close();
        
        if (_actorGoodsDetailVo.config.currency.id == 91) {
            bool enough = GameData.actor.CheckGold(_actorGoodsDetailVo.config.price.value);
            if (!enough) {
                UIUtils.ShowGoldNotEnoughTipWindow();
                return;
            }
            _viewModel.BuyGoods(_actorGoodsDetailVo, () => {
                BuyDailyDealEnd();
            });

        } else if (_actorGoodsDetailVo.config.currency.id == 92) {
            bool enough = GameData.actor.CheckCrystal(_actorGoodsDetailVo.config.price.value);
            if (!enough) {
                UIUtils.ShowCrystalNotEnoughTipWindow(_actorGoodsDetailVo.config.price.value);
                return;
            }

            _viewModel.BuyGoods(_actorGoodsDetailVo, () => {
                BuyDailyDealEnd();
            });
        }
	}

	public override void AddListener()
    {
		base.AddListener();
		UIEventTrigger.Get(_closeBtn).onClick = Close;
        UIEventTrigger.Get(_buyBtn).onClick = BuyShopSupport;
    }

	public override void RemoveListener() {
		base.RemoveListener();
		UIEventTrigger.Get(_closeBtn).onClick = null;
        UIEventTrigger.Get(_buyBtn).onClick = null;
	}  
	
	private void BuyDailyDealEnd() {
		// Reads the field when the purchase completes, so it passes the record stored by the
		// latest RefreshData.
		APIGame.viewManager.GetView<ShopTotalView>().BuyCrystalDailyDealEnd(_actorGoodsDetailVo);
	}

	void InitCompnent() {
		_titleText = uiComponents.texts[0] as UIText;
		_availableText = uiComponents.texts[1] as UIText;
		_goodsAmountText = uiComponents.texts[2] as IconText;
		_goodsAmountText.SetStyle(UITextStyleType.UI_STYLE_83);

		_goodsImage = uiComponents.images[0];

		_closeBtn = uiComponents.buttons[0];
		_buyBtn = uiComponents.buttons[1];

		var buttonComponent = _buyBtn.GetComponent<UIComponents>();
		_buyBtnLabel = buttonComponent.texts[0] as UIText;
		_costLabel = buttonComponent.texts[1] as IconText;
		_costLabel.SetStyle(UITextStyleType.UI_STYLE_123);

		// Set once at init; RefreshData does not rewrite it.
		_availableText.text = APIGame.LOC_TEXT("SHOP_TEXT_19");
	}

	private void InitStaticalLabel() {
		_buyBtnLabel.text = APIGame.LOC_TEXT("BUTTON_008");
	}
}
