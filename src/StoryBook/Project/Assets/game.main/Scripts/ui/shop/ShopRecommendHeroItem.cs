/*
 * A shop item that promotes the daily lucky chest. InitComponent binds two parallel sets of labels
 * and buttons. It picks a narrow or wide right-hand layout from the screen aspect, which decides
 * which card list is filled. It also attaches a chest animation. UpdatePrafab fills the card slots
 * from the actor's daily lucky chest record, plays the chest animation for lucky chests, and wires
 * both view buttons to the caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using game;
using UnityEngine;
using UnityEngine.UI;

public class ShopRecommendHeroItem : CustormComponent
{
	public Text _topToViewText;

	public Text _topToViewText1;

	public Text _titleText;

	public Text _titleText1;

	public Button _topToViewBtn;

	public Button _topToViewBtn1;

	public Image _bgImage;

	public GameObject _chestRawImg;

	public GameObject _chestPos;

	public GameObject _rightRootObj;

	public GameObject _padRight;

	public GameObject _normalRight;

	public GameObject _cardList;

	private ChestAnimation _chapterChest;

	protected override void InitComponent()
	{
		base.InitComponent();
		_topToViewText = uiComponents.texts[0];
		_topToViewText1 = uiComponents.texts[1];
		// Both copies of each label get the same localized text, because either layout may be the
		// visible one.
		Text topToViewText = _topToViewText;
		Text topToViewText2 = _topToViewText1;
		string text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_14");
		topToViewText2.text = text;
		topToViewText.text = text;
		_titleText = uiComponents.texts[2];
		_titleText1 = uiComponents.texts[3];
		Text titleText = _titleText;
		Text titleText2 = _titleText1;
		string text2 = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_15");
		titleText2.text = text2;
		titleText.text = text2;
		_topToViewBtn = uiComponents.buttons[0];
		_topToViewBtn1 = uiComponents.buttons[1];
		_bgImage = uiComponents.images[0];
		_chestRawImg = uiComponents.objs[0];
		_chestPos = uiComponents.objs[1];
		_rightRootObj = uiComponents.objs[2];
		_padRight = uiComponents.objs[6];
		_normalRight = uiComponents.objs[7];
		// 1.7777778 is the 16:9 ratio. A 4:3 screen (1.333) is narrower and gets the pad layout
		// with card list objs[3]; 16:9 or wider uses the normal layout with objs[5].
		bool flag = (float)Screen.width / (float)Screen.height < 1.7777778f;
		if (flag)
		{
			_padRight.SetActive(true);
			_normalRight.SetActive(false);
			_cardList = uiComponents.objs[3];
		}
		else
		{
			_padRight.SetActive(false);
			_normalRight.SetActive(true);
			_cardList = uiComponents.objs[5];
		}
		_chapterChest = uiComponents.objs[4].AddComponent<ChestAnimation>();
		_chapterChest.Initialize();
	}

	public void OnEnter()
	{
		APIGame.viewManager.GetView<HeaderView>().ChangeTopBtnFromShop(false);
	}

	public void UpdatePrafab(ShopChestVO shopChestVO, Action<ShopChestVO, int> callBack)
	{
		// With no record the card list is hidden and neither button is rewired, so the buttons
		// keep whatever handlers they had before.
		if (GameData.actor.dailyLuckyChestRecord == null)
		{
			_cardList.SetActive(false);
		}
		else
		{
			ActorDailyLuckyChestRecordVO dailyLuckyChestRecord = GameData.actor.dailyLuckyChestRecord;
			// This sorts the record's own list in place into ascending id order, so slot i shows
			// the i-th smallest mercenary id and the shared record stays reordered afterwards.
			dailyLuckyChestRecord.mercenaries.Sort((int x, int y) => x.CompareTo(y));
			Dictionary<int, int> mercenaries = shopChestVO.chest.mercenaries;
			int i = 0;
			for (; i < dailyLuckyChestRecord.mercenaries.Count; i++)
			{
				int num = dailyLuckyChestRecord.mercenaries[i];
				Mercenary mercenary = DataHelper.GetMercenary(num);
				StaticalCardVO staticalCardVO = StaticalCardVO.Initialize(mercenary);
				Transform child = _cardList.transform.GetChild(i);
				if (child != null)
				{
					int value;
					// The count shown comes from the chest's rarity-to-amount map. A missing
					// rarity or a zero amount shows as "x1"; a rarity mapped to 5 shows "x5".
					mercenaries.TryGetValue(mercenary.rarity, out value);
					if (value == 0)
					{
						value = 1;
					}
					UIComponents cardComponents = child.gameObject.GetComponent<UIComponents>();
					cardComponents.texts[0].text = "x" + value;
					UIUtils.SetSprite(cardComponents.images[0], staticalCardVO.headerImage, null);
					UIUtils.SetSprite(cardComponents.images[1], staticalCardVO.borderImage, null);
				}
			}
			Chest chest = shopChestVO.chest;
			// Only lucky-type chests get an animation. Once its update completes, a coroutine on
			// Game.Mono waits and then plays the stand state.
			if (chest.type == GameConstant.CHEST_TYPE_LUCKY)
			{
				_chapterChest.UpdateAnimation(chest.resource.animation, delegate
				{
					Game.Mono.StartCoroutine(NexFrame());
				});
			}
			// Both buttons do the same thing: they dispatch the stop event and then invoke the
			// callback with the chest and its slot. A null callback is skipped.
			UIEventTrigger.Get(_topToViewBtn).onClick = delegate(GameObject obj)
			{
				Game.DispatchEvent("EVENT_STOP_TAPTOVIEW");
				callBack?.Invoke(shopChestVO, shopChestVO.slot);
			};
			UIEventTrigger.Get(_topToViewBtn1).onClick = delegate
			{
				Game.DispatchEvent("EVENT_STOP_TAPTOVIEW");
				callBack?.Invoke(shopChestVO, shopChestVO.slot);
			};
		}
	}

	/// <summary>
	/// The 0.5-second wait runs on Game.Mono rather than on this component, and then switches the
	/// chest to stand.
	/// </summary>
	private IEnumerator NexFrame()
	{
		yield return new WaitForSeconds(0.5f);
		_chapterChest.PlayAnimation(ChestState.stand);
	}
}
