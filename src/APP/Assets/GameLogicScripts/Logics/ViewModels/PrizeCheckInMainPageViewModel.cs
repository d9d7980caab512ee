/*
 * Supplies the daily check-in page: which day's rewards to show, whether today's check-in is still
 * open, and the server call that records a check-in. GetStatus() compares the server clock with
 * the time in the actor's checkInRecord. GetCheckInData uses that status to pick the day and state
 * for each CheckInDailyVO. The two-argument GetStatus sends the next day number, stores the
 * returned record on the actor, notifies listeners and fires follow-up events.
 */
using System;
using System.Collections.Generic;
using superFunction;
using UnityEngine;

public class PrizeCheckInMainPageViewModel : ViewModel
{
	/// <summary>
	/// Last check-in record returned by the server. The same object is also assigned to
	/// GameData.actor.checkInRecord.
	/// </summary>
	ActorTimeAttribute _actorTimeAttribute;

	public PrizeCheckInMainPageViewModel ()
	{
	}

	public List<CheckInDailyVO> GetCheckInData ()
	{
		List<CheckInDailyVO> checkInDailyVOs = new List<CheckInDailyVO> ();

		// Days already checked in, or 0 when there is no record.
		int value = (GameData.actor.checkInRecord == null ? 0 : GameData.actor.checkInRecord.value);
		int status = 0;

		// Status 0 (already checked in) keeps the current day and gives entries state 1. Status 1
		// (open) shows the next day with state 0; for example, value 4 while open shows day 5.
		if (GetStatus () == 0) {
			status = 1;
		} else if (GetStatus () == 1) {
			value++;
		}

		Dictionary<int, CheckIn> checkIns = DataHelper.GetCheckInsByDay (value);
		foreach (KeyValuePair<int, CheckIn> item in checkIns) {
			CheckIn itemvalue = item.Value;
			CheckInDailyVO checkInData = CheckInDailyVO.Initialize (itemvalue, value, status);
			checkInDailyVOs.Add (checkInData);
		}

		return checkInDailyVOs;
	}

	public CheckInMonthVo GetTitleData ()
	{
		CheckInMonthVo checkInMonthVo = CheckInMonthVo.Initialize ();

		return checkInMonthVo;
	}

	public override string[] InterestedNotifications ()
	{
		return new string[] {
			GameEvent.ACTOR_CHECKIN_UPDATED,
		};
	}

	public override void HandleNotification (Notice notice)
	{
		switch (notice.Name) {
		case GameEvent.ACTOR_CHECKIN_UPDATED:
				DispatchChange ();
			break;
		}
	}

	public void GetStatus (int vo, StaticalCardVO _cardVO)
	{
		HUDView.Show ();

		//网络交互获取值
		int value;
		// The day sent is the recorded count plus one, or 1 for an actor with no record.
		if (GameData.actor.checkInRecord == null) {
			value = 1;
		} else {
			value = GameData.actor.checkInRecord.value + 1;
		}


		GameService.CheckIn (value, delegate(ServiceResponse response) {        

			HUDView.Remove ();

			if (GameUtil.CheckResponse (response)) {               
				Result<ActorTimeAttribute> time_result = response.message as Result<ActorTimeAttribute>;
				_actorTimeAttribute = time_result.result;

				GameData.actor.checkInRecord = _actorTimeAttribute;
				_actorTimeAttribute.Notify (GameEvent.ACTOR_CHECKIN_LOAD, null);              
				DispatchChange ();

				Trigger.Fire ("CHECK_IN", null);

				APIGame.ddnaManager.SendGameFlow ("GAMEFLOW_PRIZE_CHECK_IN", (GameData.actor.checkInRecord.value + 1).ToString (), string.Empty, string.Empty);

				// When the stored value is 1 after this check-in, it dispatches guideWeakEventName
				// with 3 on GuideWeakManager.eventGo.
				if (GameData.actor.checkInRecord.value == 1) {
					SuperFunction.Instance.DispatchEvent<int> (GuideWeakManager.eventGo, "guideWeakEventName", 3);
				}

				SuperFunction.Instance.DispatchEvent<StaticalCardVO> (APIGame.viewManager.GetView<PrizeCheckInNormalView> ().gameObject, "checkEvent", _cardVO);

				//累计签到领取蓝钻
				List<Acquisition> acquisitions = time_result.changes.acquisitions;
				// Only a diamond currency acquisition is reported, tagged with the day number that
				// was sent.
				if (!acquisitions.IsEmpty ()) {
					Acquisition diamond = acquisitions.Find ((Acquisition entry) => {
						return entry.targetType == ProtocolConstants.RESOURCE_TYPE_CURRENCY && entry.targetId == (int)CurrencyType.CURRENCY_DIAMOND;
					});

					GameUtil.SendMoneyAcquiredEvent (diamond, DDNAEvent.ACQUIRE_FROM_CHECKIN, value.ToString ());
				}
			}
		}
		);

	}

	public int GetStatus ()
	{
		//可以签到返回1
		//先判断当前时间是否大于记录时间
		//大于记录时间，可以签到返回状态值1
		//小于记录时间，已签到返回状态值0
		int status = 1;
		// A missing record uses time 0. A record time after the server time means already checked
		// in (0); an earlier or equal time leaves 1.
		DateTime serverTime = GetServerTimeNow ();
		long dataTime = (GameData.actor.checkInRecord == null ? 0 : GameData.actor.checkInRecord.time);
		DateTime recordTime = TimeUtil.MillisecondsToServerDate (dataTime);

		if (recordTime < serverTime) {
			status = 1;
		}
		if (recordTime > serverTime) {
			status = 0;
		}

		return status;
	}

	public DateTime GetServerTimeNow ()
	{
		DateTime serverTime = TimeUtil.ServerDate;
		return TimeUtil.ServerDate;
	}
}
