/*
 * Drives one row of the membership welfare table. A row can be a guild-gift sender, a claimable
 * reward (received guild gift, daily or weekly), a points exchange, or a membership-days chest.
 * The table calls Initialize once to cache prefab parts and wire the three buttons, then
 * UpdatePrefab per row to pick the layout from the item and reward types. FixedUpdate ticks a
 * countdown while bStartTimer is set. The button handlers call the game service, refresh or hide
 * the row, and dispatch MEMBER_CENTRE_CHANGE.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MemberItem : TableViewCell
{
	/// <summary>
	/// NULL shares value 0 with SEND_REWARD_ITEM, so the default _itemType counts as a send item in
	/// IsRewardSendItem.
	/// </summary>
	public enum ItemType
	{
		NULL = 0,
		SEND_REWARD_ITEM = 0,
		GET_REWARD_ITEM = 1,
		EXCHANGE_REWARD_ITEM = 2,
		GET_REWARD_VIP_DAYS = 3
	}

	/// <summary>
	/// NULL shares value 0 with GIFT_REWARD_ITEM, so tests of _rewardType != 0 mean "not a guild
	/// gift". GetGift also sends this value to the server as an int, so the numbering matters.
	/// </summary>
	public enum RewardType
	{
		NULL = 0,
		GIFT_REWARD_ITEM = 0,
		DAILY_REWARD_ITEM = 1,
		WEEKLY_REWARD_ITEM = 2,
		GET_REWARD_VIP_DAYS = 3
	}

	private UIButton _exchangeBtn;

	private UIButton _outBtn;

	private UIButton _getBtn;

	private UIText _amountText;

	private UIText _titleText;

	private UIText _progressNumText;

	private UIText _exchangeBtnText;

	private UIText _descText;

	private UIText _outBtnText;

	private UIText _getBtnText;

	private UIText _desc1Text;

	private UIText _timeText;

	private UnityEngine.UI.Image _iconImg;

	private UnityEngine.UI.Image _chestImg;

	private Slider _slider;

	private GameObject _statu1;

	private GameObject _statu2;

	private GameObject _statu3;

	private UIComponents _components;

	private ItemType _itemType = ItemType.NULL;

	private bool _bSystenReward;

	private bool _bWeeklyReward;

	private RewardType _rewardType = RewardType.NULL;

	private MembershipDashboard membershipVO;

	private ActorMembershipGuildGift giftVO;

	private bool bStartTimer;

	private bool weeklyRewardLow;

	private static ServiceResponseHandler dbs;

	public void Initialize()
	{
		InitComponets();
	}

	private void InitComponets()
	{
		UIComponents component = GetComponent<UIComponents>();
		_exchangeBtn = (component.buttons[0] as UIButton);
		_outBtn = (component.buttons[1] as UIButton);
		_getBtn = (component.buttons[2] as UIButton);
		_amountText = (component.texts[0] as UIText);
		_amountText.gameObject.SetActive(value: false);
		_titleText = (component.texts[1] as UIText);
		_progressNumText = (component.texts[2] as UIText);
		_exchangeBtnText = (component.texts[3] as UIText);
		_descText = (component.texts[4] as UIText);
		_outBtnText = (component.texts[5] as UIText);
		_getBtnText = (component.texts[6] as UIText);
		_desc1Text = (component.texts[7] as UIText);
		_timeText = (component.texts[8] as UIText);
		_timeText.gameObject.SetActive(value: false);
		_iconImg = component.images[0];
		_chestImg = component.images[1];
		_slider = component.sliders[0];
		_statu1 = component.objs[0];
		_statu2 = component.objs[1];
		_statu3 = component.objs[2];
		AddLisition();
	}

	private void AddLisition()
	{
		UIEventTrigger.Get(_outBtn).onClick = SendGift;
		UIEventTrigger.Get(_getBtn).onClick = GetGift;
		UIEventTrigger.Get(_exchangeBtn).onClick = ExchangeGift;
	}

	/// <summary>
	/// Runs each physics step, but only while bStartTimer is on. The remaining time is chosen in
	/// this order: send row, daily reward, weekly reward, otherwise a received gift. On reaching
	/// zero or below it stops the timer and hides the text, but still writes a final zero countdown
	/// into it.
	/// </summary>
	private void FixedUpdate()
	{
		if (!bStartTimer)
		{
			return;
		}
		long num = 0L;
		num = ((!IsRewardSendItem()) ? ((!IsDailyRewardItem()) ? ((!IsWeeklyRewardItem()) ? GetGiftCountDownTime() : GetWeeklyCountDownTime()) : GetDailyCountDownTime()) : GetRewardSendCountDownTime());
		if (num <= 0)
		{
			bStartTimer = false;
			num = 0L;
			_timeText.gameObject.SetActive(value: false);
		}
		_timeText.text = APIGame.LOC_TEXT("MINE_ARENA_012", TimeUtil.FormatDdHhmmss(num));
		if (!bStartTimer)
		{
			Log.Debug("倒计时结束");
		}
	}

	private bool IsRewardSendItem()
	{
		return _itemType == ItemType.SEND_REWARD_ITEM;
	}

	private bool IsDailyRewardItem()
	{
		return _rewardType == RewardType.DAILY_REWARD_ITEM;
	}

	private bool IsWeeklyRewardItem()
	{
		return _rewardType == RewardType.WEEKLY_REWARD_ITEM;
	}

	private bool IsExchangeRewardItem()
	{
		return _itemType == ItemType.EXCHANGE_REWARD_ITEM;
	}

	/// <summary>
	/// A received gift expires 24 hours (86,400,000 ms) after its createTime. With no gift, the
	/// result 0 stops the timer.
	/// </summary>
	private long GetGiftCountDownTime()
	{
		if (giftVO == null)
		{
			return 0L;
		}
		_timeText.gameObject.SetActive(value: true);
		return giftVO.gift.createTime + 86400000 - TimeUtil.ServerMilliseconds;
	}

	/// <summary>
	/// Besides returning the time until the next guild reward send, this sets bStartTimer itself,
	/// so a send row keeps ticking only while that time is in the future.
	/// </summary>
	private long GetRewardSendCountDownTime()
	{
		if (membershipVO.membership.nextGuildRewardSentTime - TimeUtil.ServerMilliseconds > 0)
		{
			bStartTimer = true;
			return membershipVO.membership.nextGuildRewardSentTime - TimeUtil.ServerMilliseconds;
		}
		bStartTimer = false;
		return 0L;
	}

	/// <summary>
	/// Always turns the timer off and hides the text, so FixedUpdate writes the daily countdown
	/// once and stops. If the next claim time has passed, it counts to one day later: with
	/// nextDailyClaimTime one hour ago, the result is 23 hours.
	/// </summary>
	private long GetDailyCountDownTime()
	{
		bStartTimer = false;
		_timeText.gameObject.SetActive(value: false);
		if (membershipVO.membership.nextDailyClaimTime - TimeUtil.ServerMilliseconds > 0)
		{
			return membershipVO.membership.nextDailyClaimTime - TimeUtil.ServerMilliseconds;
		}
		return membershipVO.membership.nextDailyClaimTime + 86400000 - TimeUtil.ServerMilliseconds;
	}

	/// <summary>
	/// Reads the claim time under key "1" when weeklyRewardLow is set, else key "2". Like the daily
	/// case, it adds one day when that time has passed. If nextWeeklyClaimTimes is null, the base
	/// time stays 0.
	/// </summary>
	private long GetWeeklyCountDownTime()
	{
		bStartTimer = true;
		_timeText.gameObject.SetActive(value: true);
		long num = 0L;
		if (membershipVO.membership.nextWeeklyClaimTimes != null)
		{
			num = ((!weeklyRewardLow) ? membershipVO.membership.nextWeeklyClaimTimes[2.ToString()] : membershipVO.membership.nextWeeklyClaimTimes[1.ToString()]);
		}
		if (num - TimeUtil.ServerMilliseconds > 0)
		{
			return num - TimeUtil.ServerMilliseconds;
		}
		return num + 86400000 - TimeUtil.ServerMilliseconds;
	}

	/// <summary>
	/// Must be called before UpdatePrefab, because UpdateGetItem reads weeklyRewardLow to pick the
	/// weekly text and icon.
	/// </summary>
	public void SetWeeklyRewardLevel(bool bWeeklyReward_Low)
	{
		weeklyRewardLow = bWeeklyReward_Low;
	}

	/// <summary>
	/// Resets the timer, gift and amount label first because the cell is reused across rows. A
	/// guild gift row takes its gift from membershipVO.gifts at row - offset - start; e.g. row 5,
	/// offset 2, start 1 gives gifts[2]. Other get rows pass a null gift, which UpdateGetItem reads
	/// only for gift rewards.
	/// </summary>
	public void UpdatePrefab(MembershipDashboard vo, ItemType itemType, RewardType rewardType, int row, int offset = 0, int start = 0)
	{
		membershipVO = vo;
		_itemType = itemType;
		_rewardType = rewardType;
		bStartTimer = false;
		giftVO = null;
		_amountText.gameObject.SetActive(value: false);
		if (_itemType == ItemType.SEND_REWARD_ITEM)
		{
			UpdateSendItem(vo.membership);
		}
		else if (_itemType == ItemType.GET_REWARD_ITEM)
		{
			if (_rewardType == RewardType.GIFT_REWARD_ITEM)
			{
				giftVO = membershipVO.gifts[row - offset - start];
			}
			UpdateGetItem(giftVO);
		}
		else if (_itemType == ItemType.EXCHANGE_REWARD_ITEM)
		{
			UpdateExchangeItem(membershipVO.points);
		}
		else if (_itemType == ItemType.GET_REWARD_VIP_DAYS)
		{
			UpdateVipDaysItem(GameData.actor.membershipTimeToDay);
		}
		CountDownTimeTextShowOrHide();
	}

	/// <summary>
	/// Uses the statu3 layout with only the send button. Tiers other than low, advanced or super
	/// advanced leave the description as the reused cell last had it.
	/// </summary>
	private void UpdateSendItem(ActorMembership ms)
	{
		_statu2.gameObject.SetActive(value: false);
		_statu3.gameObject.SetActive(value: true);
		_chestImg.gameObject.SetActive(value: false);
		_iconImg.gameObject.SetActive(value: true);
		_outBtnText.text = APIGame.LOC_TEXT("BUTTON_041");
		_outBtn.gameObject.SetActive(value: true);
		_getBtn.gameObject.SetActive(value: false);
		if (GameData.actor.CheckLowMembership())
		{
			_desc1Text.text = APIGame.LOC_TEXT("WELFARE_06");
		}
		else if (GameData.actor.CheckAdvancedMembership() || GameData.actor.CheckSuperAdvancedMembership())
		{
			_desc1Text.text = APIGame.LOC_TEXT("WELFARE_02");
		}
		UIUtils.SetSprite(_iconImg, "guild_gift_out");
	}

	private void UpdateGetItem(ActorMembershipGuildGift vo)
	{
		_statu2.gameObject.SetActive(value: false);
		_statu3.gameObject.SetActive(value: true);
		_chestImg.gameObject.SetActive(value: false);
		_iconImg.gameObject.SetActive(value: true);
		_outBtn.gameObject.SetActive(value: false);
		_getBtnText.text = APIGame.LOC_TEXT("TASK_TEXT_002");
		_getBtn.gameObject.SetActive(value: true);
		// Any reward type other than a guild gift takes this branch.
		if (_rewardType != 0)
		{
			if (_rewardType == RewardType.DAILY_REWARD_ITEM)
			{
				if (GameData.actor.CheckLowMembership())
				{
					_desc1Text.text = APIGame.LOC_TEXT("WELFARE_08", 200);
				}
				else if (GameData.actor.CheckAdvancedMembership() || GameData.actor.CheckSuperAdvancedMembership())
				{
					_desc1Text.text = APIGame.LOC_TEXT("WELFARE_14", 200);
				}
				_amountText.text = "x200";
				_amountText.gameObject.SetActive(value: true);
				UIUtils.SetSprite(_iconImg, "icon_crystal");
			}
			else if (_rewardType == RewardType.WEEKLY_REWARD_ITEM)
			{
				if (weeklyRewardLow)
				{
					_desc1Text.text = APIGame.LOC_TEXT("WELFARE_09");
					UIUtils.SetSprite(_iconImg, "cardBg_0");
				}
				else
				{
					_desc1Text.text = APIGame.LOC_TEXT("WELFARE_15");
					UIUtils.SetSprite(_iconImg, "cardBg_4");
				}
			}
		}
		else
		{
			if (vo.gift.membershipId == 1)
			{
				_desc1Text.text = APIGame.LOC_TEXT("WELFARE_07", vo.gift.sender.name);
			}
			else
			{
				_desc1Text.text = APIGame.LOC_TEXT("WELFARE_03", vo.gift.sender.name);
			}
			UIUtils.SetSprite(_iconImg, "guild_gift_get");
		}
		// Every get row starts the countdown; FixedUpdate then decides from the reward type
		// whether it keeps running.
		bStartTimer = true;
	}

	/// <summary>
	/// Fills the progress bar up to the guild tickets limit and enables exchange only once count
	/// reaches it. E.g. limit 10 and count 7 shows "7/10" with a greyed, non-interactive button.
	/// </summary>
	private void UpdateExchangeItem(int count)
	{
		_statu2.gameObject.SetActive(value: true);
		_statu3.gameObject.SetActive(value: false);
		_chestImg.gameObject.SetActive(value: false);
		_iconImg.gameObject.SetActive(value: true);
		_slider.maxValue = ConfigValue.GetGuildTicketsLimit();
		_slider.value = count;
		_progressNumText.text = count + "/" + _slider.maxValue;
		if (_slider.value >= _slider.maxValue)
		{
			_exchangeBtn.interactable = true;
			_exchangeBtn.GetComponent<UnityEngine.UI.Image>().material = APIGame.uiDefaultMaterial;
		}
		else
		{
			_exchangeBtn.interactable = false;
			_exchangeBtn.gameObject.GetComponent<UnityEngine.UI.Image>().material = APIGame.uiDefaultGreyMaterial;
		}
		_titleText.text = APIGame.LOC_TEXT("WELFARE_04");
		_exchangeBtnText.text = APIGame.LOC_TEXT("BUTTON_043");
		UIUtils.SetSprite(_iconImg, "guild_tickets_01");
	}

	/// <summary>
	/// Uses the same gate as the exchange row, but against the chest's accumulateDays, and shows
	/// the chest image instead of the icon.
	/// </summary>
	private void UpdateVipDaysItem(int count)
	{
		_statu2.gameObject.SetActive(value: true);
		_statu3.gameObject.SetActive(value: false);
		_chestImg.gameObject.SetActive(value: true);
		_iconImg.gameObject.SetActive(value: false);
		_slider.maxValue = DataHelper.GetMembershipAccumulateChest().accumulateDays;
		_slider.value = count;
		_progressNumText.text = count + "/" + _slider.maxValue;
		if (_slider.value >= _slider.maxValue)
		{
			_exchangeBtn.interactable = true;
			_exchangeBtn.GetComponent<UnityEngine.UI.Image>().material = APIGame.uiDefaultMaterial;
		}
		else
		{
			_exchangeBtn.interactable = false;
			_exchangeBtn.gameObject.GetComponent<UnityEngine.UI.Image>().material = APIGame.uiDefaultGreyMaterial;
		}
		_titleText.text = APIGame.LOC_TEXT("WELFARE_17", DataHelper.GetMembershipAccumulateChest().accumulateDays);
		_exchangeBtnText.text = APIGame.LOC_TEXT("TASK_TEXT_002");
		UIUtils.SetSprite(_chestImg, DataHelper.GetMembershipAccumulateChest().ChestResource.image);
	}

	/// <summary>
	/// Hides the countdown for daily, send (including the default NULL type) and exchange rows, and
	/// shows it otherwise. This overrides what the Update methods set.
	/// </summary>
	private void CountDownTimeTextShowOrHide()
	{
		if (IsDailyRewardItem() || IsRewardSendItem() || IsExchangeRewardItem())
		{
			_timeText.gameObject.SetActive(value: false);
		}
		else
		{
			_timeText.gameObject.SetActive(value: true);
		}
	}

	/// <summary>
	/// HUDView is removed at the start of every callback, pass or fail. On success the row is
	/// redrawn from the returned dashboard, which is also broadcast.
	/// </summary>
	private void SendGift(GameObject go)
	{
		HUDView.Show();
		GameService.SendMembershipGuildGift(delegate(ServiceResponse response)
		{
			HUDView.Remove();
			if (GameUtil.CheckResponse(response, isShowErrorView: true))
			{
				Toast.Show(APIGame.LOC_TEXT("EXPEDITION_VIEW_003"), 0.8f, UITextStyleType.TEXT_STYLE_SUCCESS_TOAST);
				Result<MembershipDashboard> result = response.message as Result<MembershipDashboard>;
				MembershipDashboard result2 = result.result;
				UpdateSendItem(result2.membership);
				APIGame.eventManager.Dispatcher(EventNotifyType.MEMBER_CENTRE_CHANGE, result2);
			}
		});
	}

	/// <summary>
	/// Non-gift rewards are claimed by sending the reward type's number. The row hides itself, and
	/// the reward view and MEMBER_CENTRE_CHANGE follow only inside CheckNewHero's callback. Guild
	/// gifts are claimed by giftVO's gift id, and their change event carries the collect result
	/// instead of an ActorMembership.
	/// </summary>
	private void GetGift(GameObject go)
	{
		HUDView.Show();
		if (_rewardType != 0)
		{
			GameService.CollectMembershipRewards((int)_rewardType, delegate(ServiceResponse response)
			{
				HUDView.Remove();
				if (GameUtil.CheckResponse(response, isShowErrorView: true))
				{
					Result<ActorMembership> result = response.message as Result<ActorMembership>;
					ActorMembership ms = result.result;
					base.gameObject.SetActive(value: false);
					APIGame.viewModelManager.shopViewModel.CheckNewHero(result.changes, 0, delegate
					{
						APIGame.viewManager.ShowView<MailRewardView>(result.changes);
						APIGame.eventManager.Dispatcher(EventNotifyType.MEMBER_CENTRE_CHANGE, ms);
					});
				}
			});
			return;
		}
		GameService.CollectMembershipGuildGift(giftVO.gift.id, delegate(ServiceResponse response)
		{
			HUDView.Remove();
			if (GameUtil.CheckResponse(response, isShowErrorView: true))
			{
				Result<ActorMembershiGuildGiftCollectResult> result = response.message as Result<ActorMembershiGuildGiftCollectResult>;
				ActorMembershiGuildGiftCollectResult gift = result.result;
				APIGame.viewModelManager.shopViewModel.CheckNewHero(result.changes, 0, delegate
				{
					APIGame.viewManager.ShowView<MailRewardView>(result.changes);
					APIGame.eventManager.Dispatcher(EventNotifyType.MEMBER_CENTRE_CHANGE, gift);
				});
			}
		});
	}

	/// <summary>
	/// The branch depends on _rewardType, so a membership-days row must be set up with
	/// RewardType.GET_REWARD_VIP_DAYS; any other value redeems guild ticket points.
	/// </summary>
	private void ExchangeGift(GameObject go)
	{
		HUDView.Show();
		if (_rewardType == RewardType.GET_REWARD_VIP_DAYS)
		{
			GameService.CollectMembershipTimeReward(DataHelper.GetMembershipAccumulateChest().accumulateDays, delegate(ServiceResponse response)
			{
				HUDView.Remove();
				if (GameUtil.CheckResponse(response, isShowErrorView: true))
				{
					Result<ActorMembership> result = response.message as Result<ActorMembership>;
					ActorMembership result2 = result.result;
					base.gameObject.SetActive(value: false);
					// Keeps the local actor's claimed-days count in step with the server's answer.
					GameData.actor.membership.receivedAccumulateAwardDays = result2.receivedAccumulateAwardDays;
					ChestVO chestVO = ChestVO.Initialize(GameData.actor.mercenaries);
					ActorStatefulChestVO statefulChest = result.changes.statefulChest;
					// A returned chest opens only for the replaceable-card or one-of-two types;
					// any other type, or no chest, shows nothing here.
					if (statefulChest != null)
					{
						if (statefulChest.chest.type == GameConstant.CHEST_TYPE_CARD_REPLACABLE)
						{
							chestVO.Update(statefulChest.chest.resource.animation, statefulChest);
							APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenReelectChestModule_show", chestVO);
						}
						else if (statefulChest.chest.type == GameConstant.CHEST_TYPE_ONE_OF_TWO)
						{
							chestVO.UpdateOneOfTwo(statefulChest);
							APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenOneOfTwoChestModule_show", chestVO);
						}
					}
					APIGame.eventManager.Dispatcher(EventNotifyType.MEMBER_CENTRE_CHANGE, result2);
				}
			});
		}
		else
		{
			GameService.RedeemMembershipGuildGiftPoints(isTokenEnough: true, delegate(ServiceResponse response)
			{
				HUDView.Remove();
				if (GameUtil.CheckResponse(response, isShowErrorView: true))
				{
					// The result is the same kind of count UpdatePrefab passes from
					// membershipVO.points, used to redraw this row's progress bar.
					Result<int> result = response.message as Result<int>;
					int result2 = result.result;
					APIGame.viewManager.ShowView<MailRewardView>(result.changes);
					UpdateExchangeItem(result2);
					APIGame.eventManager.Dispatcher(EventNotifyType.MEMBER_CENTRE_CHANGE, result2);
				}
			});
		}
	}
}
