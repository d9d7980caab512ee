/*
 * Shows a daily-deal chest offer in a dialog. RefreshData reads the goods record, resolves the
 * chest, and fills the reward box, the price label and the legendary-chance row. OnEnter then
 * loads the chest model by the animation name that RefreshData stored. The model is parented under
 * a fixed anchor and put on the FontUI layer, the single layer the camera cached in InitCompnent
 * is limited to. The buy button closes the dialog first, then checks the balance for the
 * configured currency and asks the shop view model to buy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using gameObjectFactory;

public class ShopDailyDealChestDetailView : MiddleDialog
{
	public const string UI_RES_NAME = "ShopChestDetailPanel";

	private Button _closeBtn;
	private Button _buyBtn;

	private Camera _rtCamera;
	private GameObject _chestPos;
	private ChestAnimationController _chestAC;
	private UIText _buyBtnLabel;
	private IconText _costLabel;

	private string _chestName;

	private ActorGoodsDetailVO _actorGoodsDetailVO;
	private Chest _chest;
	private game.views.customComponent.GeneralAwardBox _generalAwardBox;

	private ShopViewModel _viewModel;

	private UIText _legendaryText;
	private Image _legendaryBg;
	private Image _legendaryImage;

	public override void Init() {
		base.Init();
		_viewModel = APIGame.viewModelManager.shopViewModel;
		InitCompnent();
	}
	public override void RefreshData(object data) {
		base.RefreshData(data);
		// A null payload keeps the previously shown goods. The next line needs the cast to have
		// succeeded, so data must be an ActorGoodsDetailVO.
		if (data == null) return;
		_actorGoodsDetailVO = data as ActorGoodsDetailVO;

		_chest = DataHelper.GetChest(_actorGoodsDetailVO.reward.targetCode);
		// ChangeChestAnimation loads by this name, so it uses whatever the most recent RefreshData
		// stored.
		_chestName = _actorGoodsDetailVO.reward.resource.animation;

		UpdateGeneralAwardBox();
		UpdateCostLabel();
		UpdateLegendaryChance();
	}
	
	public override void OnEnter() {
		base.OnEnter();
		ChangeChestAnimation();
	}

	void ChangeChestAnimation() {
		// Destroys the model from an earlier entry, so each entry replaces it instead of adding
		// another chest under the anchor.
		if (_chestAC != null) Destroy(_chestAC.gameObject);
		System.Action<GameObject> andleLoadSucessed = (obj) => {
			// Passing false for worldPositionStays keeps the prefab's local transform relative to
			// the anchor. The layer change puts the model inside the camera's culling mask.
			obj.transform.SetParent(_chestPos.transform, false);
			TransfromUtils.SetTransforLayer(obj, "FontUI", true);
			var anim = obj.GetComponent<Animator>();
			_chestAC = obj.AddComponent<ChestAnimationController>();
			_chestAC.animator = anim;
			_chestAC.ChestState = ChestState.idle;
		};

		GameObjectFactory.Instance.GetGameObject(_chestName, andleLoadSucessed);
	}
	void UpdateGeneralAwardBox() {
		_generalAwardBox.UpdatePrafab(AwardVO.Initialize(_chest));

	}
	void UpdateCostLabel() {
		// A zero price shows localized text instead of a number. Otherwise the label is rich text:
		// for example, a price of 50 gives 50 followed by an inline image tag for the currency's
		// tiny icon at 0.8 scale.
		if (_actorGoodsDetailVO.config.price.value == 0) {
			_costLabel.text = APIGame.LOC_TEXT("SHOP_TEXT_52");
		} else {
			_costLabel.text = StringUtils.fmt("$<1><img src=$<2> scale=0.8/>", _actorGoodsDetailVO.config.price.value, _actorGoodsDetailVO.config.currency.resource.tinyIcon);
		}
		_costLabel.StyleType = UITextStyleType.UI_STYLE_123;
	}

	void InitCompnent() {
		_closeBtn = uiComponents.buttons[0]; ;
		_buyBtn = uiComponents.buttons[1];

		_rtCamera = uiComponents.objs[1].GetComponent<Camera>();
		_chestPos = uiComponents.objs[2];
		// Math.Pow(2, layer) builds a single-bit mask, so layer 8 gives 256 and the camera renders
		// only FontUI. If NameToLayer returns -1, the result 0.5 truncates to 0 and the mask is
		// empty.
		_rtCamera.cullingMask = (int)System.Math.Pow(2, LayerMask.NameToLayer("FontUI"));

		// The cost label lives in the buy button's own UIComponents at text index 1, not in the
		// dialog's list.
		var buttonComponent = _buyBtn.GetComponent<UIComponents>();
		_costLabel = buttonComponent.texts[1] as IconText;
		_costLabel.SetStyle(UITextStyleType.UI_STYLE_123);
		
		_generalAwardBox = uiComponents.objs[0].AddComponent<game.views.customComponent.GeneralAwardBox>();
        _generalAwardBox.Initialize();

        _legendaryText = uiComponents.texts[1] as UIText;
        _legendaryBg = uiComponents.images[0];
        _legendaryImage = uiComponents.images[1];
	}

	
	private void BuyShopChest(GameObject go)
	{
		// The dialog closes before any check, so a failed balance check or an unmatched currency
		// id still leaves it closed. Only ids 91 and 92 reach BuyGoods.
		Close();
        
        if (_actorGoodsDetailVO.config.currency.id == 91) {
            bool enough = GameData.actor.CheckGold(_actorGoodsDetailVO.config.price.value);
            if (!enough) {
                UIUtils.ShowGoldNotEnoughTipWindow();
                return;
            }
            _viewModel.BuyGoods(_actorGoodsDetailVO, () => {
                BuyDailyDealChestEnd();
            });

        } else if (_actorGoodsDetailVO.config.currency.id == 92) {
            bool enough = GameData.actor.CheckCrystal(_actorGoodsDetailVO.config.price.value);
            if (!enough) {
                UIUtils.ShowCrystalNotEnoughTipWindow(_actorGoodsDetailVO.config.price.value);
                return;
            }

            _viewModel.BuyGoods(_actorGoodsDetailVO, () => {
                BuyDailyDealChestEnd();
            });
        }
	}

	private void BuyDailyDealChestEnd() {

	}

	public override void AddListener()
    {
		base.AddListener();
		// onClick is assigned rather than added to, so a second AddListener call does not double
		// the handlers. RemoveListener clears both.
		UIEventTrigger.Get(_closeBtn).onClick = Close;
        UIEventTrigger.Get(_buyBtn).onClick = BuyShopChest;
    }

	public override void RemoveListener() {
		base.RemoveListener();
		UIEventTrigger.Get(_closeBtn).onClick = null;
        UIEventTrigger.Get(_buyBtn).onClick = null;
	}

	void UpdateLegendaryChance() {
        // Only a positive chance shows the row. Zero or less hides the background object.
        if (_chest.legendaryChance > 0) {
            _legendaryBg.gameObject.SetActive(true);
            _legendaryText.text = APIGame.LOC_TEXT("OPEN_CHEST_007", _chest.legendaryChance);
            UIUtils.SetSprite(_legendaryImage, "arena_card_4");
        } else {
            _legendaryBg.gameObject.SetActive(false);
        }
        
	}
}
