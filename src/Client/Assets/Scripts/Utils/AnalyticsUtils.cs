/*
 * Sends a named analytics event to AppsFlyer when the channel enables it, and to Firebase when the
 * channel source is Google. A channel may send to both, either or neither.
 */
using Firebase.Analytics;
using System.Collections.Generic;

/// <summary>
/// 统计类
/// </summary>
public static class AnalyticsUtils
{
    /// <summary>
    /// 自定义打点
    /// </summary>
    /// <param name="name">统计按键名</param>
    public static void LogEvent(string name)
    {
        if (GameConfig.Channel.enabledAppsFlyer)
            AppsFlyerManager.Instance.SendEvent(name);

        if (GameConfig.Channel.source == GameConfig.Source.GOOGLE)
        {
            // The no-parameter overload passes null parameters to Firebase.
            FireBaseManager.LogEvent(name, null);
        }
    }

    /// <param name="name">统计按键名</param>
    /// <param name="eventParams">自定义统计数据</param>
    public static void LogEvent(string name, Dictionary<string, string> eventParams)
    {
        if (GameConfig.Channel.enabledAppsFlyer)
            AppsFlyerManager.Instance.SendEvent(name, eventParams);
        if (GameConfig.Channel.source == GameConfig.Source.GOOGLE)
        {
            // Each string key/value pair becomes a Firebase Parameter. This list is built only on
            // the Google path.
            List<Parameter> parameters = eventParams.Map((KeyValuePair<string, string> entry)  =>
            {
                return new Parameter(entry.Key, entry.Value);
            });
            FireBaseManager.LogEvent(name,parameters);
        }
    }
}
