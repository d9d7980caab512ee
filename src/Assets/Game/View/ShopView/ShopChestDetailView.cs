/*
 * Shows a shop chest's contents and buys it with crystals. RefreshData stores the ShopChestVO and
 * fills the award box, cost label and legendary chance. OnEnter then loads the chest model named
 * by goodsIcon, so RefreshData must have run first. A render camera limited to the FontUI layer
 * draws the model, which is why the loaded object is moved to that layer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using game.views.customComponent;

public class ShopChestDetailView : MiddleDialog
{
	public const string UI_RES_NAME = "ShopChestDetailPanel";	

	private Button _closeBtn;
	private Button _buyBtn;
	private Camera _rtCamera;
	private GameObject _chestPos;
	private ChestAnimationController _chestAC;
	private UIText _buyBtnLabel;
	private IconText _costLabel;
	private String _chestName;

	private ShopChestVO _chestVo;
	private GeneralAwardBox _generalAwardBox;
	private ShopViewModel _viewModel;
	
	private UIText _legendaryText;
	private Image _legendaryBg;
	private Image _legendaryImage;


	public override void Init ()
	{
		base.Init ();

		_viewModel = APIGame.viewModelManager.shopViewModel;

		InitCompnent ();
	}
		
	public override void RefreshData (object data)
	{
		base.RefreshData (data);
		if (data == null) {
			return;
		}

		_chestVo = data as ShopChestVO;

		UpdateGeneralAwardBox ();

		UpdateCostLabel ();

		UpdateLegendaryChance ();
	}

	public override void OnEnter ()
	{
		base.OnEnter ();
		ChangeChestAnimation ();
	}

	//替换箱子
	private void ChangeChestAnimation(){
		// Only one chest model is kept, so the previous one is destroyed before loading.
		if (_chestAC != null)
		{
			UnityEngine.Object.Destroy(_chestAC.gameObject);
		}
		_chestName = _chestVo.goodsIcon;
		
		// This factory callback parents the loaded object to the anchor without keeping its world
		// position. It then attaches a controller that drives the object's Animator, starting in
		// the stand state.
		Action<GameObject> action=(obj)=>{
			obj.transform.SetParent(_chestPos.transform,false);
			TransfromUtils.SetTransforLayer(obj, "FontUI", true);
			Animator anim = obj.GetComponent<Animator> ();
			_chestAC = obj.AddComponent<ChestAnimationController> ();
			_chestAC.animator = anim;
			_chestAC.ChestState = ChestState.stand;
		};
		
		gameObjectFactory.GameObjectFactory.Instance.GetGameObject(_chestName,action);
	}

	private void UpdateGeneralAwardBox () {
		_generalAwardBox.UpdatePrafab (_chestVo.awardVO);
	}

	private void UpdateCostLabel () {
		// The label is the cost followed by the currency icon as an inline image at 0.8 scale.
		_costLabel.text = StringUtils.fmt("$<1><img src=$<2> scale=0.8/>",_chestVo.cost, _chestVo.currencyIcon);
		_costLabel.StyleType = UITextStyleType.BUTTON_002;
	}
	
	private void UpdateLegendaryChance () {
		// The legendary banner shows only when the chance is above zero, and the chance is passed
		// into the localized text.
		if (_chestVo.chest.legendaryChance > 0) {
			_legendaryBg.gameObject.SetActive (true);
			_legendaryText.text = APIGame.LOC_TEXT ("OPEN_CHEST_007", _chestVo.chest.legendaryChance);
			UIUtils.SetSprite(_legendaryImage, "arena_card_4");
		} else {
			_legendaryBg.gameObject.SetActive (false);
		}
	}

	private void InitCompnent () {
		_closeBtn = this.uiComponents.buttons [0];
		_buyBtn = this.uiComponents.buttons [1];
		_rtCamera = this.uiComponents.objs [1].GetComponent<Camera> ();
		_chestPos = this.uiComponents.objs [2];
		_rtCamera.cullingMask = (int)Math.Pow(2, LayerMask.NameToLayer("FontUI"));//显示Fonui层
		
		var _buyBtnComponent = _buyBtn.GetComponent<UIComponents> ();
		// The cost label is the second text in the buy button's own component list.
		_costLabel = _buyBtnComponent.texts [1] as IconText;
		_costLabel.SetStyle (UITextStyleType.BUTTON_002);

		_generalAwardBox = this.uiComponents.objs[0].AddComponent<GeneralAwardBox> ();
		_generalAwardBox.Initialize ();

		_legendaryText = this.uiComponents.texts [1] as UIText;
		_legendaryBg = this.uiComponents.images [0];
		_legendaryImage = this.uiComponents.images [1];
	}

	private void BuyShopChest (GameObject go)
	{
		// The dialog closes first, then crystals are checked against the cost. On success it sends
		// the buy request with the slot and goodsIcon and logs spending events; otherwise it shows
		// a tip with the cost.
		Close();
		var isEnough = GameData.actor.CheckCrystal(_chestVo.cost);
		if (isEnough)
		{
			_viewModel.SendBuyChestRequest (_chestVo.slot, _chestVo.goodsIcon);
			APIGame.ddnaManager.SendUserAction("money","buychest",_chestVo.cost.ToString(),GameData.actor.level.ToString(),_chestVo.slot.ToString());
			FBAnalytics.LogSpentCreditsEvent(2,"0","buychest",(int)_chestVo.cost);
		} else {
			UIUtils.ShowCrystalNotEnoughTipWindow((long)_chestVo.cost);
		}
		
	}
	
	public override void AddListener ()
	{
		base.AddListener ();
		UIEventTrigger.Get (_closeBtn).onClick = Close;
		UIEventTrigger.Get (_buyBtn).onClick = BuyShopChest;
	}

	public override void RemoveListener ()
	{
		base.RemoveListener ();
		UIEventTrigger.Get (_closeBtn).onClick = null;
		UIEventTrigger.Get (_buyBtn).onClick = null;
	}
	

	
}
