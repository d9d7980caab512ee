using System.Collections.Generic;

/// <summary>
/// 排行榜命令: the score a trigger carries (the ladder ranking of EVALUATE_LADDER_SCORE …) is reported to the
/// platform's leaderboard of the channel's id; a trigger without a score reports nothing.
/// </summary>
public class LeaderboardCommand : Command
{
    public override void Execute(object body, object data)
    {
        Leaderboard leaderboard = data as Leaderboard;
        if (leaderboard == null || body == null)
        {
            return;
        }
        string leaderboardId = leaderboard.GetSocialFunctionId();
        if (string.IsNullOrEmpty(leaderboardId))
        {
            return;
        }
        long score;
        if (!long.TryParse(body.ToString(), out score))
        {
            return;
        }
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("id", leaderboardId);
        parameters.Add("score", score.ToString());
        GameUtil.CallSocialSDK("ReportScore", parameters);
    }
}
