/// <summary>
/// 命令: what a Trigger context does when its trigger fires and its condition holds; CommandFactory finds
/// each command class by the name the context gives (GameFunctionCommand, AchievementCommand, LeaderboardCommand).
/// </summary>
public abstract class Command
{
    /// <param name="body">the body of the trigger's notice</param>
    /// <param name="data">the context's config row (GameFunction, Achievement, Leaderboard)</param>
    public abstract void Execute(object body, object data);
}
