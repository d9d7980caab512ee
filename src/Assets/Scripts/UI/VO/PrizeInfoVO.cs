/*
 * Turns the configured free-fitness windows into server-time DateTimes and wraps a check-in clock
 * status for the UI.
 */
using System;
using System.Collections.Generic;

public class PrizeInfoVO {
    public PrizeInfoVO() {
    }

    public int status { get; set; }

    public bool isSeason { get; set; }
    public bool isLock { get; set; }

    /// <summary>
    /// Passes the server date, the hour and two zeros to TimeUtil.ChangeDateTime, then adds one day
    /// when isTomorrow is set.
    /// </summary>
    private static DateTime ChangeHour(int hour, bool isTomorrow) {
        DateTime tmp = TimeUtil.ServerDate;

        DateTime day = TimeUtil.ChangeDateTime(tmp, hour, 0, 0);
        if (isTomorrow) {
            day = day.Add(new TimeSpan(1, 0, 0, 0));
        }
        return day;
    }
    /// <summary>
    /// Returns begin and end times in pairs, so window i sits at indexes 2i and 2i+1. An end hour
    /// of 24 or more loses 24, and it and an end earlier than the begin fall on the next day: begin
    /// 22, end 26 gives 22:00 today and 02:00 tomorrow.
    /// </summary>
    public static List<DateTime> SetNewDate() {
        List<DateTime> prizeTime = new List<DateTime>();
        List<FreeFitness> freeFitness = DataHelper.GetFreeFitness();
        for (int i = 0; i < freeFitness.Count; i++) {
            FreeFitness item = freeFitness[i];
            DateTime begin = ChangeHour(item.beginTime, false); ;
            DateTime end = ChangeHour(item.endTime < 24 ? item.endTime : item.endTime - 24, item.endTime < item.beginTime || item.endTime >= 24);
            Log.Debug(item.sn, begin, end);
            prizeTime.Add(begin);
            prizeTime.Add(end);
        }

        return prizeTime;
    }

    /// <summary>
    /// Only status is set; isSeason and isLock keep their default false.
    /// </summary>
    public static PrizeInfoVO GetCheckInClockStatus(int latestStatus) {
        PrizeInfoVO infoVO = new PrizeInfoVO() {
            status = latestStatus
        };
        return infoVO;
    }

}
