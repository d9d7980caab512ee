/// <summary>
/// 日志上传: the lines the native layer sends to the game's log; they go with the log the player may report.
/// </summary>
public static class SuperDebug
{
    public static void Log(string message)
    {
        global::Log.Debug(message);
    }
}
