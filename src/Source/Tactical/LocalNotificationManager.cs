using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using superFunction;

/// <summary>
/// 本地通知管理器: when the game goes to the background it asks its listeners for the reminders to schedule
/// (localNotificationManagerEventName, with a list to fill), lets them refuse a reminder's time
/// (localNotificationManagerCheckTimeEventName, with a flag to clear and the delay), and schedules the rest;
/// coming back to the game cancels them. Nothing is shown here: the scheduled reminders are kept in a list.
/// </summary>
public class LocalNotificationManager : MonoBehaviour
{
    /// <summary>
    /// Listeners receive a List&lt;LocalNotificationData&gt; to add their reminders to.
    /// </summary>
    public const string EVENT_NAME = "localNotificationManagerEventName";
    /// <summary>
    /// Listeners receive send by reference, plus the delay. Clearing send drops that reminder.
    /// </summary>
    public const string CHECK_TIME_EVENT_NAME = "localNotificationManagerCheckTimeEventName";

    /// <summary>
    /// 一条本地通知
    /// </summary>
    public class LocalNotificationData
    {
        /// <summary>
        /// 通知编号 (1 委托, 2 签到, 3 竞技场, 4 公会捐赠)
        /// </summary>
        public int id;

        /// <summary>
        /// 多少毫秒后提醒
        /// </summary>
        public long delay;

        public string title;

        public string text;

        /// <summary>
        /// 点通知回到游戏时带回的数据
        /// </summary>
        public string resume;

        /// <summary>
        /// 提醒的时间, set when it is scheduled
        /// </summary>
        public DateTime time;

        public LocalNotificationData(int id, long delay, string title, string text, string resume)
        {
            this.id = id;
            this.delay = delay;
            this.title = title;
            this.text = text;
            this.resume = resume;
        }
    }

    private static GameObject m_eventGo;	//事件管理器单例

    public static GameObject eventGo
    {
        get
        {
            // Unity's == also treats a destroyed object as null, so a destroyed holder is created
            // again.
            if (m_eventGo == null)
            {
                m_eventGo = new GameObject("LocalNotificationManagerEventGo");
            }
            return m_eventGo;
        }
    }

    private readonly List<LocalNotificationData> _scheduled = new List<LocalNotificationData>();

    /// <summary>
    /// 已安排的通知
    /// </summary>
    public ReadOnlyCollection<LocalNotificationData> scheduledNotifications
    {
        // This is a read-only view of the live list. It changes at the next Schedule or Cancel.
        get { return _scheduled.AsReadOnly(); }
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            // Going to the background schedules the reminders; coming back cancels them.
            Schedule();
        }
        else
        {
            Cancel();
        }
    }

    void OnApplicationQuit()
    {
        Schedule();
    }

    /// <summary>
    /// 安排通知
    /// </summary>
    public void Schedule()
    {
        // Cancelling first keeps repeated pauses, or a pause then a quit, from doubling the list.
        Cancel();
        var list = new List<LocalNotificationData>();
        SuperFunction.Instance.DispatchEvent(eventGo, EVENT_NAME, list);

        // One "now" is used for all reminders, so equal delays get equal times.
        DateTime now = DateTime.Now;
        foreach (var data in list)
        {
            // Null entries and delays of 0 or below are skipped.
            if (data == null || data.delay <= 0)
            {
                continue;
            }
            bool send = true;
            // send starts true, and any listener can clear it.
            SuperFunction.Instance.DispatchEvent(eventGo, CHECK_TIME_EVENT_NAME, ref send, data.delay);
            if (!send)
            {
                continue;
            }
            // The delay is in milliseconds. For example, 90000 gives a time 1.5 minutes after now,
            // in local time.
            data.time = now.AddMilliseconds(data.delay);
            _scheduled.Add(data);
            Log.Debug("LocalNotification scheduled:", data.id, data.time, data.title, data.text);
        }
    }

    /// <summary>
    /// 取消所有通知
    /// </summary>
    public void Cancel()
    {
        _scheduled.Clear();
    }
}
