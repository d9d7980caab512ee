/*
 * Shows a shop chest's detail dialog. Init binds prefab children by index. RefreshData stores the
 * ShopChestVO and fills the award box, the price and the legendary-chance panel. OnEnter then sets
 * the chest-type labels and loads the 3D chest model, which a dedicated camera renders. _chestVo
 * is shared state read by every later step, so RefreshData must have received a chest before
 * OnEnter or any button click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopLightingChestView:MiddleDialog{
	public const string UI_RES_NAME = "ShopReplaceChestDetailPanel";

	public Button _closeBtn;
	public Button _buyBtn;
	public Camera _rtCamera;
	public GameObject _chestPos;
	public ChestAnimationController _chestAC;

	public UIText _buyBtnLabel;
	public IconText _costLabel;
	public string _chestName;
	public ShopChestVO _chestVo;
	public game.views.customComponent.GeneralAwardBox _generalAwardBox;
	public ShopViewModel _viewModel;

	public UIText _legendaryText;
	public Image _legendaryBg;
	public Image _legendaryImage;

	public UIText _replaceText;
	public UIText _replaceDesc;
	public UIButton _infoButton;
	public Image _replaceImage;



	public ShopLightingChestView ():base(){
	
	}

	public override void Init(){
		base.Init ();
		_viewModel = APIGame.viewModelManager.shopViewModel;
		InitCompnent ();
	}

	/// <summary>
	/// Indexes into uiComponents must match the prefab's child ordering; subclasses override this
	/// with their own layouts.
	/// </summary>
	public virtual void InitCompnent(){
		_closeBtn = uiComponents.buttons [0];
		_buyBtn = uiComponents.buttons [1];


		_rtCamera = uiComponents.objs [1].GetComponent<Camera> ();
		_chestPos = uiComponents.objs [2];
		// Mask with only the FontUI layer bit set, e.g. layer 8 gives 2^8 = 256, so this camera
		// renders only the chest model that is moved to that layer.
		_rtCamera.cullingMask = (int)Math.Pow (2, LayerMask.NameToLayer ("FontUI"));
		//界面中的标签设置
		UIComponents buyBtnComponent = _buyBtn.GetComponent<UIComponents> ();
		_costLabel = buyBtnComponent.texts [1] as IconText;
		((UIText)_costLabel).SetStyle (UITextStyleType.ShopGoldIcon);
		// The award box is added as a component on objs[0] and initialized here, before
		// RefreshData calls UpdatePrafab on it.
		_generalAwardBox = uiComponents.objs [0].AddComponent<game.views.customComponent.GeneralAwardBox>();
		_generalAwardBox.Initialize ();
		_legendaryText = uiComponents.texts [1] as UIText;
		_legendaryBg = uiComponents.images [0];
		_legendaryImage = uiComponents.images [1];

		_replaceImage = uiComponents.images [2];
		_replaceText = uiComponents.texts [2] as UIText;
		_replaceDesc = uiComponents.texts [3] as UIText;
		_infoButton = uiComponents.buttons [2] as UIButton;

	}

	public override void RefreshData (object data)
	{
		base.RefreshData (data);
		// Null data keeps the previous _chestVo; otherwise data is taken as a ShopChestVO and the
		// three updates below read it.
		if (data == null) {
			return;
		}
		_chestVo = data as ShopChestVO;
		UpdateGeneralAwardBox ();
		UpdateCostLabel ();
		UpdateLegendaryChance ();
	}

	private void UpdateGeneralAwardBox(){
		_generalAwardBox.UpdatePrafab (this._chestVo.awardVO);
	}

	private void UpdateCostLabel(){
		// Cost is followed by an inline currency-icon image drawn at 0.8 scale.
		_costLabel.text = StringUtils.fmt ("$<1><img src=$<2> scale=0.8/>",_chestVo.cost,_chestVo.currencyIcon);
		_costLabel.StyleType = UITextStyleType.ShopGoldIcon;
	}

	private void UpdateLegendaryChance(){
		// A zero or negative chance hides the whole legendary panel; a positive chance shows it,
		// passes the chance into the localized text and sets a fixed sprite.
		if (_chestVo.chest.legendaryChance > 0) {
			_legendaryBg.gameObject.SetActive (true);
			_legendaryText.text = APIGame.LOC_TEXT("OPEN_CHEST_007", _chestVo.chest.legendaryChance);
//			传说宝箱的宝箱精灵图
			UIUtils.SetSprite(_legendaryImage,"arena_card_4");
		} else {
			_legendaryBg.gameObject.SetActive (false);
		}
	}


	public override void OnEnter ()
	{
		base.OnEnter ();
		InitStaticalLabel ();
		ChangeChestAnimation ();
	}

	/// <summary>
	/// Destroys the previous model so one chest sits under _chestPos. The replacement arrives
	/// through the factory callback, which parents it without keeping world position and moves its
	/// hierarchy to FontUI for _rtCamera. It also attaches a controller in stand state; _chestAC is
	/// only set inside that callback.
	/// </summary>
	public virtual void ChangeChestAnimation(){
		if (_chestAC != null) {
			UnityEngine.Object.Destroy (_chestAC.gameObject);
		}
		_chestName = _chestVo.chest.resource.animation;
		Action<GameObject> load = delegate(GameObject obj) {
			obj.transform.SetParent(_chestPos.transform, false);
			TransfromUtils.SetTransforLayer(obj, "FontUI",true);
			Animator anim = obj.GetComponent<Animator>();
			_chestAC = obj.AddComponent<ChestAnimationController>();
			_chestAC.animator = anim;
			_chestAC.ChestState= ChestState.stand;
		};
		gameObjectFactory.GameObjectFactory.Instance.GetGameObject(_chestName, load);
	}

	public virtual void InitStaticalLabel(){
		// Card-replaceable chests show a text built from the chest's params; every other type gets
		// the alternative texts and icon.
		if (_chestVo.chest.type == GameConstant.CHEST_TYPE_CARD_REPLACABLE) {
			_replaceText.text = APIGame.LOC_TEXT ("SHOP_TEXT_78", this._chestVo.chest.@params);
			_replaceDesc.text = APIGame.LOC_TEXT ("SHOP_TEXT_79");
			UIUtils.SetSprite (_replaceImage, "reelect");
		} else {
			_replaceText.text = APIGame.LOC_TEXT ("SHOP_TEXT_82");
			_replaceDesc.text = APIGame.LOC_TEXT ("SHOP_TEXT_83");
			UIUtils.SetSprite (_replaceImage, "one_of_two");
		}
	}

	private void BuyShopReplaceChest(GameObject go){
		// The dialog closes before the balance check, so it is closed on both outcomes; with
		// enough crystals a slot-based request and two analytics events follow, otherwise the
		// not-enough tip shows the cost.
		Close (null);
		bool result = GameData.actor.CheckCrystal (_chestVo.cost);
		if (result) {
			_viewModel.SendBuyCRChestRequest (_chestVo.slot);
			APIGame.ddnaManager.SendUserAction ("money", "buychest", _chestVo.cost.ToString(), GameData.actor.level.ToString(), _chestVo.slot.ToString());
			FBAnalytics.LogSpentCreditsEvent (SpentCreditonEventType.OpenChest, "0","buychest",(int)_chestVo.cost);
		} else {
			UIUtils.ShowCrystalNotEnoughTipWindow(_chestVo.cost);
		}
	}

	public override void AddListener ()
	{
		base.AddListener ();
		UIEventTrigger.Get (this._infoButton).onClick = this.OnInfoButtonClick;
		UIEventTrigger.Get (this._buyBtn).onClick = this.BuyShopReplaceChest;
		UIEventTrigger.Get (this._closeBtn).onClick = this.Close;
	}
	public override void RemoveListener ()
	{
		base.RemoveListener ();
		UIEventTrigger.Get (this._infoButton).onClick = null;
		UIEventTrigger.Get (this._buyBtn).onClick = null;
		UIEventTrigger.Get (this._closeBtn).onClick = null;
	}

	/// <summary>
	/// Chooses the rules text by the same chest-type test as InitStaticalLabel.
	/// </summary>
	private void OnInfoButtonClick(GameObject obj){
		if (_chestVo.chest.type == GameConstant.CHEST_TYPE_CARD_REPLACABLE) {
			UIUtils.ShowAlertTipWindow (APIGame.LOC_TEXT_N ("RULES_REPLACE_CHEST"));
		} else {
			UIUtils.ShowAlertTipWindow (APIGame.LOC_TEXT_N ("RULES_ONE_ON_TWO"));
		}
	}
}
