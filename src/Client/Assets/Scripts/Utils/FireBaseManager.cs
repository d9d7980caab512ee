using System.Collections.Generic;
using Firebase.Analytics;

/// <summary>
/// Firebase 统计: the game's analytics events for Firebase (Google channels). The Firebase SDK of this build
/// has no analytics service, so an event goes to the log and no further.
/// </summary>
public static class FireBaseManager
{
    public static void LogEvent(string eventName, List<Parameter> parameters)
    {
        Log.Debug("Firebase event:", eventName, parameters != null ? parameters.Count : 0);
    }
}
