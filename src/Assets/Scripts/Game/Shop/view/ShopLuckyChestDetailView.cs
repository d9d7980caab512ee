/*
 * Detail dialog for the daily lucky chest, built on the promotion chest detail. It binds its own
 * prefab layout, shows a fixed label, and fills a row of card slots from the actor's daily lucky
 * chest record. Card counts are looked up by rarity in the promotion's chest. Its chest model is
 * loaded by goodsIcon, and buying checks crystals against the promotion price and sends a
 * promotion purchase rather than a slot request.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopLuckyChestDetailView : ShopPromotionChestDetail
{
	public const string UI_RES_NAME = "ShopLuckyChestDetailPanel";
	public UIText _replaceText;
	public UIButton _infoButton;
	public GameObject _cardList;
	public ShopLuckyChestDetailView () : base ()
	{
	}

	public override void Init ()
	{
		base.Init ();
	}

	/// <summary>
	/// Same index layout as ShopLuckyChestDetailViewNew; objs[3] is the card-slot container whose
	/// children InitStaticalHero fills.
	/// </summary>
	public override void InitCompnent ()
	{
		_closeBtn = uiComponents.buttons [0];
		_buyBtn = uiComponents.buttons [1];
		_infoButton = uiComponents.buttons [2] as UIButton;
		_rtCamera = uiComponents.objs [1].GetComponent<Camera> ();//获取任务摄像机对象(显示宝箱)
		_chestPos = uiComponents.objs [2];//放置宝箱的节点

		_rtCamera.cullingMask = (int)Math.Pow (2, LayerMask.NameToLayer ("FontUI"));
		UIComponents buyBtnComponent = _buyBtn.GetComponent<UIComponents> ();
		_costLabel = buyBtnComponent.texts [1] as IconText;
		((UIText)_costLabel).SetStyle (UITextStyleType.ShopGoldIcon);
		_generalAwardBox = uiComponents.objs [0].AddComponent<game.views.customComponent.GeneralAwardBox>();
		_generalAwardBox.Initialize ();
		_legendaryText = uiComponents.texts [1] as UIText;
		_legendaryBg = uiComponents.images [0];
		_legendaryImage = uiComponents.images [1];
		_replaceText = uiComponents.texts[2] as UIText;
		_cardList = uiComponents.objs [3];
	}

	public override void OnEnter ()
	{
		base.OnEnter ();
		InitStaticalLabel ();
		InitStaticalHero ();
	}

	public override void ChangeChestAnimation ()
	{
		if (_chestAC != null) {
			UnityEngine.Object.Destroy (_chestAC.gameObject);
		}
		// Loads the model named by goodsIcon rather than the chest's animation resource.
		_chestName = _chestVo.goodsIcon;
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

	private void InitStaticalLabel(){
		_replaceText.text = APIGame.LOC_TEXT ("SHOP_TEXT_84");
	}

	private void InitStaticalHero ()
	{
		// Without a record the card row is hidden and no slot is filled.
		if (GameData.actor.dailyLuckyChestRecord == null) {
			_cardList.SetActive(false);
			return;
		}
		ActorDailyLuckyChestRecordVO record = GameData.actor.dailyLuckyChestRecord;
		// Sorts the actor's shared list in place in ascending id order, so slot i shows the i-th
		// smallest id.
		record.mercenaries.Sort (delegate(int x, int y) {
			return x.CompareTo(y);
		});
		Dictionary<int,int> rarityMap = promotion.promotion.chest.mercenaries;
		for (int i = 0; i < record.mercenaries.Count; i++) {
			int id = record.mercenaries [i];
			Mercenary mer = DataHelper.GetMercenary(id);
			StaticalCardVO card = StaticalCardVO.Initialize(mer);
			Transform tran = _cardList.transform.GetChild(i);
			if(tran != null) {
				int num;
				// A rarity missing from the map leaves num at 0, which is shown as 1; e.g. a
				// rarity mapped to 3 shows "x3", an unmapped one shows "x1".
				rarityMap.TryGetValue(mer.rarity,out num);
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
		bool result = GameData.actor.CheckCrystal (promotion.money.amount);
		if (result) {
			// Promotion purchase with an empty completion callback; the analytics events log
			// "purchase" with the promotion id instead of a slot.
			_viewModel.BuyCRChestPromotion(promotion.promotion, delegate() {
			});
			APIGame.ddnaManager.SendUserAction ("money", "purchase", promotion.money.amount.ToString(), GameData.actor.level.ToString(), promotion.promotion.id.ToString());
			FBAnalytics.LogSpentCreditsEvent (SpentCreditonEventType.OpenChest, "0","purchase",(int)promotion.money.amount);
		} else {
			UIUtils.ShowCrystalNotEnoughTipWindow(promotion.money.amount);
		}
	}

	public override void AddListener ()
	{
		base.AddListener ();
		// Runs after base.AddListener, so these two assignments replace any handler the base set
		// on the same buttons.
		UIEventTrigger.Get (this._infoButton).onClick = this.OnInfoButtonClick;
		UIEventTrigger.Get (this._buyBtn).onClick = this.BuyShopReplaceChest;
	}
	public override void RemoveListener ()
	{
		base.RemoveListener ();
		UIEventTrigger.Get (this._infoButton).onClick = null;
		UIEventTrigger.Get (this._buyBtn).onClick = null;
	}

	private void OnInfoButtonClick(GameObject obj){
		UIUtils.ShowAlertTipWindow (APIGame.LOC_TEXT_N ("RULES_LUCKY_CHEST"));
	}
}
