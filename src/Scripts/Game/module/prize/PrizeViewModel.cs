/*
 * Prize view model that caches the actor's prize dashboard from notifications and derives check-in
 * and free-fitness states from it and the server clock. HandleNotification stores the dashboard on
 * its update notice and raises FreeFitnessStatusChanged or CheckInCountDown for the other two
 * notices. GetFreeFitNess sends the request and, on a good response, posts FITNESS_CHANGED with 0.
 * Methods that read _dashboard need the update notice first, since the field starts null.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.game.views.vo;
using UnityEngine;

/**
 * 奖励视图模型
 */
public class PrizeViewModel : ViewModel
{
	public event Action<int> FreeFitnessStatusChanged;
	public event Action CheckInCountDown;

	private ActorPrizeDashboard _dashboard;

	public PrizeViewModel ()
	{
	}

	public void GetFreeFitNess ()
	{
		GameService.FreeFitness(delegate (ServiceResponse response) {
			if (GameUtil.CheckResponse(response, true)) {
				Result<TimeValueBean> result = response.message as Result<TimeValueBean>;
				GameData.actor.Notify ("FITNESS_CHANGED", 0);
			}
		});
	}

	public PrizeInfoVO[] GetPrizeData ()
	{
		// Only slot 0 is filled, with the check-in clock status; the other seven entries stay
		// null.
		PrizeInfoVO[] prizes = new PrizeInfoVO[8]; 
		prizes [0] = SetCountDown ();
        return prizes;
	}

	public override string[] InterestedNotifications ()
	{
		return new string[] {
			"FITNESS_CHANGED",
			"Actor_prizeDashBoard_updated",
            "Actor_checkin_load"
		};
	}

	public override void HandleNotification (Notice notice)
	{
		switch (notice.Name) {
		case "FITNESS_CHANGED":
			if (FreeFitnessStatusChanged != null) {
				// The body is cast to int, so senders must post an int, as GetFreeFitNess does
				// with 0.
				FreeFitnessStatusChanged ((int)notice.Body);
			}
			break;
		case "Actor_prizeDashBoard_updated":
			_dashboard = notice.Body as ActorPrizeDashboard;
			DispatchChange ();
			break;
        case "Actor_checkin_load":
            if (CheckInCountDown != null)
            {
                CheckInCountDown();
            }
            break;
        }
	}

    public void SendCheckInRequest()
    {

    }

	public void GetDashBoardToNext() 
	{
		APIGame.moduleManager.DispaterEventToModule("PrizeModule", "PrizeFreeStaminaModule_show", _dashboard);
	}

	public List<FitnessIconVO> GetFitnessIconList ()
	{
		List<FreeFitness> list = DataHelper.GetFreeFitness ();
		List<FitnessIconVO> iconList = new List<FitnessIconVO> ();
		foreach (FreeFitness freeFitness in list) {
			bool flag = _dashboard.freeFitness [freeFitness.sn];
			FitnessIconVO fitnessIconVO = FitnessIconVO.Initialize (freeFitness,GetIconStatus(freeFitness));
			iconList.Add (fitnessIconVO);
		}
		return iconList;
	}

	public int GetIconStatus(FreeFitness freeFitness)
	{
		DateTime now = TimeUtil.ServerDate;
		DateTime today = TimeUtil.ChangeDateTime (now, freeFitness.beginTime, 0, 0);
		DateTime endTime = SetNewDate (freeFitness);
		int iconStatus = 0;
		// Example: with begin 10 and end 14, 12:00 gives 0, 15:00 gives -1 and 09:00 gives 1; the
		// exact boundary times also fall to 1.
		if (today < now && now < endTime) {
			iconStatus = 0;
		} else if (now > endTime) {
			iconStatus = -1;
		} else {
			iconStatus = 1;
		}
		return iconStatus;
	}

	private static DateTime ChangeHour (int hour,bool isTomorrow)
	{
		DateTime now = TimeUtil.ServerDate;
		DateTime newSuccesssTime = TimeUtil.ChangeDateTime (now, hour, 0, 0);
		if (isTomorrow) {
			newSuccesssTime = newSuccesssTime.Add (new TimeSpan (1, 0, 0, 0));
		}
		return newSuccesssTime;
	}

	public static DateTime SetNewDate (FreeFitness ff)
	{
		// End hours of 24 or more, or an end before the begin, roll to the next day. Begin 18 and
		// end 26 give 02:00 tomorrow, begin 22 and end 2 also give 02:00 tomorrow, and begin 8 and
		// end 12 give 12:00 today.
		DateTime newSuccesssTime = ChangeHour (ff.endTime < 24 ? ff.endTime : ff.endTime - 24, ff.endTime < ff.beginTime || ff.endTime >= 24);
		return newSuccesssTime;
	}

    public DateTime GetServerTimeNow()
    {
        DateTime servernow = TimeUtil.ServerDate;
        return TimeUtil.ServerDate;
    }

    public long GetCheckInCountDownTime()
    {
        long milliseconds = _dashboard.checkInTime;
        Log.Debug("checkintime:" + milliseconds);
        DateTime dt = TimeUtil.MillisecondsToServerDate(milliseconds);
        milliseconds = TimeUtil.DateToMilliseconds(dt);
        Log.Debug("DateTime:" + dt);
        Log.Debug("servertime" + TimeUtil.ServerDate);
        // A check-in time already past moves to its time of day on the day after today's server
        // date; for example, 08:00 yesterday seen at 10:00 becomes 08:00 tomorrow. A future time
        // is returned unchanged.
        if (dt < TimeUtil.ServerDate)
        {
            DateTime servertime = TimeUtil.ServerDate;
            DateTime temp = new DateTime(servertime.Year,servertime.Month,servertime.Day,dt.Hour,dt.Minute,dt.Second);
            DateTime nextDay = temp.Add(new TimeSpan(1, 0, 0, 0));
            milliseconds = TimeUtil.DateToMilliseconds(nextDay);
            Log.Debug("newcheckintime:" + milliseconds);
        }
        return milliseconds;
    }

    public PrizeInfoVO SetCountDown()
    {
        PrizeInfoVO prizeInfovo = new PrizeInfoVO();
        int status = 1;
        DateTime serverDate = GetServerTimeNow();
        long checkintime = _dashboard.checkInTime;
        DateTime checkInDate = TimeUtil.MillisecondsToServerDate(checkintime);
        // A check-in earlier than now gives status 1 and a later one gives 0; an exactly equal
        // time keeps the default 1.
        if (checkInDate < serverDate)
        {
            status = 1;

        }
        if (checkInDate > serverDate)
        {
            status = 0;
        }
        prizeInfovo = PrizeInfoVO.GetCheckInClockStatus(status);
        return prizeInfovo;
    }

}
