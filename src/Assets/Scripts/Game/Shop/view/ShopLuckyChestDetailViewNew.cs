/*
 * Lucky chest detail dialog built on ShopLightingChestView. It reuses the base RefreshData and
 * OnEnter flow but swaps in its own layout and a single fixed label. It also adds a card row
 * filled from the actor's daily lucky chest record, with counts from the displayed chest's own
 * mercenary map. Purchase is the same slot-based crystal check and request as the base, bound by
 * this class's own listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopLuckyChestDetailViewNew : ShopLightingChestView
{
	public const string UI_RES_NAME = "ShopLuckyChestDetailPanel";
	/// <summary>
	/// These fields hide the base fields of the same names; the overrides in this class read these,
	/// not the base ones.
	/// </summary>
	public UIText _replaceText;
	public UIButton _infoButton;
	public GameObject _cardList;
	public ShopLuckyChestDetailViewNew () : base ()
	{
	}

	public override void Init ()
	{
		base.Init ();
	}

	public override void InitCompnent ()
	{
		_closeBtn = uiComponents.buttons[0];
		_buyBtn = uiComponents.buttons[1];
		_infoButton = uiComponents.buttons[2] as UIButton;
		_rtCamera = uiComponents.objs[1].GetComponent<Camera> ();//获取任务摄像机对象(显示宝箱)
		_chestPos = uiComponents.objs[2];//放置宝箱的节点

		_rtCamera.cullingMask = (int)Math.Pow (2, LayerMask.NameToLayer ("FontUI"));
		UIComponents buyBtnComponent = _buyBtn.GetComponent<UIComponents> ();
		_costLabel = buyBtnComponent.texts [1] as IconText;
		((UIText)_costLabel).SetStyle (UITextStyleType.ShopGoldIcon);
		_generalAwardBox = uiComponents.objs[0].AddComponent<game.views.customComponent.GeneralAwardBox>();
		_generalAwardBox.Initialize ();
		_legendaryText = uiComponents.texts [1] as UIText;
		_legendaryBg = uiComponents.images [0];
		_legendaryImage = uiComponents.images [1];
		_replaceText = uiComponents.texts[2] as UIText;
		_cardList = uiComponents.objs [3];
	}

	/// <summary>
	/// base.OnEnter already calls the overridden InitStaticalLabel and ChangeChestAnimation, so
	/// only the card row is added here.
	/// </summary>
	public override void OnEnter ()
	{
		base.OnEnter ();
		InitStaticalHero ();
	}

	public override void ChangeChestAnimation ()
	{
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

	public override void InitStaticalLabel(){
		_replaceText.text = APIGame.LOC_TEXT ("SHOP_TEXT_84");
	}

	private void InitStaticalHero ()
	{
		if (GameData.actor.dailyLuckyChestRecord == null) {
			_cardList.SetActive(false);
			return;
		}
		ActorDailyLuckyChestRecordVO record = GameData.actor.dailyLuckyChestRecord;
		// Sorting mutates the actor's shared record in place, ascending, so card slot i matches
		// the i-th smallest id.
		record.mercenaries.Sort (delegate(int x, int y) {
			return x.CompareTo(y);
		});
		// Counts come from the displayed chest's mercenary map keyed by rarity, unlike the
		// promotion-based lookup in ShopLuckyChestDetailView.
		Dictionary<int,int> rarityMap = _chestVo.chest.mercenaries;
		for (int i = 0; i < record.mercenaries.Count; i++) {
			int id = record.mercenaries [i];
			Mercenary mer = DataHelper.GetMercenary(id);
			StaticalCardVO card = StaticalCardVO.Initialize(mer);
			Transform tran = _cardList.transform.GetChild(i);
			if(tran != null) {
				int num;
				rarityMap.TryGetValue(mer.rarity,out num);
				// An unmapped rarity yields 0 from TryGetValue and is shown as "x1"; e.g. a rarity
				// mapped to 2 shows "x2".
				if(num == 0) {
					num = 1;
				}
				UIComponents cardComponent = tran.gameObject.GetComponent<UIComponents>();
				cardComponent.texts[0].text = "x" + num;
				UIUtils.SetSprite(cardComponent.images[0], card.headerImage);
				UIUtils.SetSprite(cardComponent.images[1], card.borderImage);
			}
		}
	}


	private void BuyShopReplaceChest(GameObject go){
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

	/// <summary>
	/// base.AddListener is not called; the three handlers here are bound to this class's private
	/// buy and info methods and to Close, and RemoveListener clears the same three.
	/// </summary>
	public override void AddListener ()
	{
		UIEventTrigger.Get (this._infoButton).onClick = this.OnInfoButtonClick;
		UIEventTrigger.Get (this._buyBtn).onClick = this.BuyShopReplaceChest;
		UIEventTrigger.Get (_closeBtn).onClick = Close;
	}

	public override void RemoveListener ()
	{
		UIEventTrigger.Get (this._infoButton).onClick = null;
		UIEventTrigger.Get (this._buyBtn).onClick = null;
		UIEventTrigger.Get (_closeBtn).onClick = null;
	}

	private void OnInfoButtonClick(GameObject obj){
		UIUtils.ShowAlertTipWindow (APIGame.LOC_TEXT_N ("RULES_LUCKY_CHEST"));
	}
}
