/// <summary>
/// 功能解锁命令: a game function whose unlock trigger fired and whose check now holds is open; its status is
/// set at once, so the screens see it before the next full refresh (GameUtil.RefreshFunctionActiveStatus).
/// </summary>
public class GameFunctionCommand : Command
{
    public override void Execute(object body, object data)
    {
        GameFunction function = data as GameFunction;
        if (function == null)
        {
            return;
        }
        if (GameData.functionActiveStatus == null)
        {
            GameUtil.RefreshFunctionActiveStatus();
            return;
        }
        bool active;
        if (GameData.functionActiveStatus.TryGetValue(function.code, out active) && active)
        {
            return;
        }
        GameData.functionActiveStatus[function.code] = true;
        Log.Debug("GameFunctionCommand: function unlocked", function.code);
    }
}
