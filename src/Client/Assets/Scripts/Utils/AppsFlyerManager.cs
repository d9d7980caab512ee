using System.Collections.Generic;

/// <summary>
/// AppsFlyer 统计: the game's in-app events for AppsFlyer. The AppsFlyer SDK of this build only takes the
/// customer id, so an event goes to the log and no further.
/// </summary>
public class AppsFlyerManager
{
    private static AppsFlyerManager _instance;

    public static AppsFlyerManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AppsFlyerManager();
            }
            return _instance;
        }
    }

    public void SendEvent(string eventName)
    {
        SendEvent(eventName, null);
    }

    public void SendEvent(string eventName, Dictionary<string, string> eventParams)
    {
        Log.Debug("AppsFlyer event:", eventName, eventParams != null ? JSON.Encode(eventParams) : string.Empty);
    }
}
