using System.Text;
using DeltaDNA;

/// <summary>
/// deltaDNA 统计: the game's analytics events. The deltaDNA SDK here reaches no service, so each event is
/// written to the log with the SDK's user id, when the channel records events (GameConfig isRecordEvent).
/// </summary>
public class DDNAManager
{
    /// <summary>
    /// 关卡开始 (deltaDNA's standard mission event)
    /// </summary>
    public const string DDNA_EVENT_MISSION_STARTED = "missionStarted";

    /// <summary>
    /// 玩家行为: a category (profile, ladder, shop …), an action, and up to three values.
    /// </summary>
    public void SendUserAction(string category, string action, string param1 = "", string param2 = "", string param3 = "")
    {
        RecordEvent("userAction", "category", category, "action", action, "param1", param1, "param2", param2, "param3", param3);
    }

    /// <summary>
    /// 游戏流程: a step of the game's flow (GAMEFLOW_*, NEWGUIDE_* …) and up to three values.
    /// </summary>
    public void SendGameFlow(string flow, string param1 = "", string param2 = "", string param3 = "")
    {
        RecordEvent("gameFlow", "flow", flow, "param1", param1, "param2", param2, "param3", param3);
    }

    /// <summary>
    /// Braleza 渠道 SDK 事件
    /// </summary>
    public void SendBralezaEvent(string eventName, string param1, string param2)
    {
        RecordEvent("bralezaEvent", "event", eventName, "param1", param1, "param2", param2);
    }

    /// <summary>
    /// 关卡状态: the mission event (DDNA_EVENT_MISSION_STARTED …) with the mission's id, name, chapter and a detail.
    /// </summary>
    public void SendMissionStatus(string eventName, string missionId, string missionName, string chapterId, string detail)
    {
        RecordEvent(eventName, "missionID", missionId, "missionName", missionName, "chapterID", chapterId, "detail", detail);
    }

    /// <summary>
    /// 异常日志
    /// </summary>
    public void SendExceptionLog(string actorId, string version, string serverId, string stackTrace)
    {
        RecordEvent("exceptionLog", "actorId", actorId, "version", version, "serverId", serverId, "stackTrace", stackTrace);
    }

    // nameValues: parameter name, value, name, value …
    private void RecordEvent(string eventName, params string[] nameValues)
    {
        if (!GameConfig.Channel.isRecordEvent)
        {
            return;
        }
        StringBuilder sb = new StringBuilder();
        sb.Append("DDNA ").Append(eventName).Append(" userID=").Append(DDNA.Instance.UserID);
        for (int i = 0; i + 1 < nameValues.Length; i += 2)
        {
            sb.Append(' ').Append(nameValues[i]).Append('=').Append(nameValues[i + 1] ?? string.Empty);
        }
        Log.Debug(sb.ToString());
    }
}
