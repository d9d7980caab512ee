using System.Collections.Generic;

/// <summary>
/// 成就命令: an achievement whose trigger fired and whose check holds is reported to the platform's social
/// service (Game Center, Google Play Games) under the channel's id of it.
/// </summary>
public class AchievementCommand : Command
{
    public override void Execute(object body, object data)
    {
        Achievement achievement = data as Achievement;
        if (achievement == null)
        {
            return;
        }
        string achievementId = achievement.GetSocialFunctionId();
        if (string.IsNullOrEmpty(achievementId))
        {
            return;
        }
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("id", achievementId);
        GameUtil.CallSocialSDK("UnlockAchievement", parameters);
    }
}
