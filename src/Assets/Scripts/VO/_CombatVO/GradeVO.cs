/*
 * Turns a config ladder grade and the player's score into the display data of that grade. If the
 * grade has no mercenary rewards, an empty dictionary is used, and if it has no money reward, a
 * new Money is used, so AwardVO.Initialize never gets null for either. The daily kill target is
 * the same config value for every grade.
 */
using System.Collections.Generic;

/// <summary>
/// 天梯阶位的显示数据
/// </summary>
public class GradeVO
{
    /// <summary>
    /// 阶位编号
    /// </summary>
    public int grade { get; set; }

    /// <summary>
    /// 进入这个阶位所需积分
    /// </summary>
    public int minScore { get; set; }

    /// <summary>
    /// 玩家当前积分
    /// </summary>
    public double actorScore { get; set; }

    /// <summary>
    /// 阶位奖励（金币和各稀有度的卡牌）
    /// </summary>
    public AwardVO AwardVo { get; set; }

    /// <summary>
    /// 每日宝箱需要的击杀数
    /// </summary>
    public int killedMaxAmount { get; set; }

    public static GradeVO Initialize(LadderGrade ladderGrade, double actorScore)
    {
        var vo = new GradeVO();
        vo.grade = ladderGrade.grade;
        vo.minScore = ladderGrade.score;
        vo.actorScore = actorScore;
        Dictionary<int, LadderGradeMercenaryReward> rewards = DataHelper.GetLadderGradeMercenaryRewards(ladderGrade.grade) ?? new Dictionary<int, LadderGradeMercenaryReward>();
        vo.AwardVo = AwardVO.Initialize(rewards, ladderGrade.moneyReward ?? new Money());
        vo.killedMaxAmount = ConfigValue.GetLadderDailyChallengeRequired();
        return vo;
    }
}
