/*
 * Builds the chest shown for a season, daily or group ladder reward. Initialize prefers the chest
 * the player can open now (chestCode), and awardVo is only set when such a code is given. When
 * there is no code, or the code finds no chest, GetGradeChest picks the chest that the player's
 * grade or ranking would earn, for display only. chestName and chestAnimationName stay null if
 * neither way finds a chest.
 */
using System.Collections.Generic;

/// <summary>
/// 天梯宝箱奖励（每日、赛季、小组）的显示数据
/// </summary>
public class LadderAwardVO
{
    /// <summary>
    /// These are the values of Initialize's type argument.
    /// </summary>
    private const int TYPE_SEASON = 0;
    private const int TYPE_DAILY = 1;
    private const int TYPE_GROUP = 2;

    /// <summary>
    /// 可以打开的宝箱的奖励，没有可打开的宝箱时为 null
    /// </summary>
    public AwardVO awardVo { get; set; }

    /// <summary>
    /// 宝箱名
    /// </summary>
    public string chestName { get; set; }

    /// <summary>
    /// 宝箱动画名
    /// </summary>
    public string chestAnimationName { get; set; }

    /// <summary>
    /// 结束时间（每日宝箱：下一个宝箱可以获得的时间）
    /// </summary>
    public long endTime { get; set; }

    /// <summary>
    /// 已经完成的战斗次数
    /// </summary>
    public int combatAmount { get; set; }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="type">0:赛季 1:每日 2:小组</param>
    /// <param name="status">赛季状态</param>
    /// <param name="score">积分或排名</param>
    /// <param name="beginTime">开始时间</param>
    /// <param name="endTime">结束时间</param>
    /// <param name="settleLeftTime">结算剩余时间</param>
    /// <param name="combatAmount">战斗次数</param>
    /// <param name="chestCode">可以打开的宝箱，没有时为空</param>
    /// <param name="grade">玩家阶位</param>
    public static LadderAwardVO Initialize(int type, int status, double score, long beginTime, long endTime, long settleLeftTime, int combatAmount, string chestCode, int grade)
    {
        var vo = new LadderAwardVO();
        vo.endTime = endTime;
        vo.combatAmount = combatAmount;

        Chest chest = null;
        if (!string.IsNullOrEmpty(chestCode))
        {
            chest = DataHelper.GetChest(chestCode);
            vo.awardVo = AwardVO.Initialize(chest);
        }
        if (chest == null)
        {
            // 没有可以打开的宝箱时显示这个阶位（排名）能得到的宝箱
            chest = GetGradeChest(type, (int)score, grade);
        }
        if (chest != null)
        {
            vo.chestName = chest.name;
            vo.chestAnimationName = chest.resource == null ? null : chest.resource.animation;
        }
        return vo;
    }

    /// <summary>
    /// For daily it returns the grade's daily chest, for season the grade's season chest, and for
    /// group the reward found by ranking among that grade's rewards. Any other type gives null. The
    /// score reaches this method truncated to an int.
    /// </summary>
    private static Chest GetGradeChest(int type, int ranking, int grade)
    {
        if (type == TYPE_DAILY)
        {
            LadderGrade ladderGrade = DataHelper.GetLadderGrade(grade);
            return ladderGrade == null || string.IsNullOrEmpty(ladderGrade.dailyChestCode) ? null : DataHelper.GetChest(ladderGrade.dailyChestCode);
        }
        if (type == TYPE_SEASON)
        {
            LadderSeasonGradeChest seasonGradeChest = DataHelper.GetLadderSeasonGradeChest(grade);
            return seasonGradeChest == null ? null : seasonGradeChest.chest;
        }
        if (type == TYPE_GROUP)
        {
            List<LadderGroupReward> rewards = DataHelper.GetLadderGroupRewards();
            if (rewards == null)
            {
                return null;
            }
            List<LadderGroupReward> gradeRewards = rewards.FindAll(x => x.ladderGrade == grade);
            gradeRewards.Sort((a, b) => a.ranking.CompareTo(b.ranking));
            if (gradeRewards.Count == 0)
            {
                return null;
            }
            // Takes the first reward, in ascending ranking order, whose ranking bound is at or
            // above the player's ranking. For example, bounds 1, 3 and 10 with ranking 5 give the
            // reward of bound 10. A ranking of 0 or less, or one past every bound, falls back to
            // the last reward.
            LadderGroupReward reward = gradeRewards.Find(x => ranking > 0 && x.ranking >= ranking) ?? gradeRewards[gradeRewards.Count - 1];
            return reward.chest;
        }
        return null;
    }
}
