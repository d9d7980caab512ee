/*
 * Converts a ladder dashboard into the flat LadderVo that the ladder screen reads. It copies
 * ranking, score, season times, status and chest codes, and derives the player's grade from score.
 * It also builds three LadderAwardVO entries, one each for the daily, season and group rewards,
 * and all three share the same status and grade.
 */
using System;

/// <summary>
/// Ladder数据的转化系VO
/// </summary>
public class LadderVo
{
    #region get/set

    /// <summary>
    /// 玩家等级，
    /// </summary>
    public int grade { get; set; }

    /// <summary>
    /// 赛区Id  方便计算器与 搞 对应的图片路径
    /// </summary>
    public int siteId { get; set; }

    /// <summary>
    /// 当前赛季编号
    /// </summary>
    public int seasonSn { get; set; }
    /// <summary>
    /// 排行榜排名
    /// </summary>
    public int ranking { get; set; }

    /// <summary>
    /// 排行榜分数
    /// </summary>
    public double score { get; set; }

    /// <summary>
    /// //赛季开始时间
    /// </summary>
    public long seasonBeginTime { get; set; }

    /// <summary>
    /// 赛季结束时间
    /// </summary>
    public long seasonEndTime { get; set; }

    /// <summary>
    /// 结算剩余时间
    /// </summary>
    public long settleLeftTime { get; set; }

    /// <summary>
    /// 0,1,2,3,4,5",
    /// </summary>
    public int status { get; set; }

    /// <summary>
    /// 每周宝箱code
    /// </summary>
    public String dailyChestCode { get; set; }


    /// <summary>
    /// 赛季宝箱code
    /// </summary>
    public String seasonChestCode { get; set; }

    /// <summary>
    /// 每日奖励
    /// </summary>
    public LadderAwardVO dailyAwardVo { get; set; }

    /// <summary>
    /// 赛季奖励
    /// </summary>
    public LadderAwardVO seasonAwardVo { get; set; }
    /// <summary>
    /// 小组奖励
    /// </summary>
    public LadderAwardVO groupAwardVo { get; set; }

    /// <summary>
    /// 赛季战斗次数
    /// </summary>
    public int seasonCombatCount { get; set; }

    #endregion

    /// <summary>
    /// 初始化
    /// </summary>
    public static LadderVo Initialize(ActorPvpLadderDashboard dashboard)
    {
        var vo = new LadderVo();

        // Grade is derived from score rather than copied. It is computed first because every award
        // entry below receives it.
        vo.grade = GameUtil.GetActorGrade(dashboard.score);

        vo.siteId = dashboard.GetSiteId();  
         
        vo.ranking = dashboard.ranking;
        vo.score = dashboard.score;
        // currentSeason is dereferenced several times here and below, so the dashboard must carry
        // a current season.
        vo.seasonSn = dashboard.currentSeason.sn;
        vo.seasonChestCode = dashboard.seasonChestCode;
        vo.seasonCombatCount = dashboard.seasonCombatCount;
        vo.status = dashboard.status;
        vo.dailyChestCode = dashboard.dailyChestCode;
        vo.seasonBeginTime = dashboard.currentSeason.beginTime;
        vo.seasonEndTime = dashboard.currentSeason.endTime;
        vo.settleLeftTime = dashboard.settleLeftTime;


        //周赛数据转换
        long chooseTime = dashboard.dailyKillCount == null ? -1 : dashboard.dailyKillCount.time;
        // With no daily kill count, the time becomes -1 and the value 0, so the daily award is
        // still built.
        int value = dashboard.dailyKillCount == null ? 0 : dashboard.dailyKillCount.value;




        // Type code 1 marks the daily award. It passes score where the other two pass ranking, 0
        // in place of the season begin time and the settle time, the kill-count time in place of
        // the season end time, and the kill-count value where the others pass 0.
        vo.dailyAwardVo =
            LadderAwardVO.Initialize(1, dashboard.status, dashboard.score, 0, chooseTime, 0,
                value, dashboard.dailyChestCode, vo.grade);

        vo.seasonAwardVo =
            LadderAwardVO.Initialize(0, dashboard.status, dashboard.ranking, dashboard.currentSeason.beginTime,
                dashboard.currentSeason.endTime, dashboard.settleLeftTime, 0, dashboard.seasonChestCode, vo.grade);


        // The group award, type code 2, reuses the season ranking and timing with the dashboard's
        // group chest code. Unlike the other chest codes, the group code is not kept on LadderVo
        // itself.
        vo.groupAwardVo =
         LadderAwardVO.Initialize(2, dashboard.status, dashboard.ranking, dashboard.currentSeason.beginTime,
             dashboard.currentSeason.endTime, dashboard.settleLeftTime, 0, dashboard.groupChestCode, vo.grade);

        return vo;
    }

}
