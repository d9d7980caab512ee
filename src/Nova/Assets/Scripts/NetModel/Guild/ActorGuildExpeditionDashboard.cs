/// <summary>
/// Field-only models for guild expeditions: the dashboard's current season and the actor's own
/// season record, seasons with their bosses, per-actor rankings, top teams, combat credit
/// breakdowns and ticket purchases. FinishGuildExpeditionCombatResult bundles an updated dashboard
/// with the combat statistic, and CombatResult pairs that with a combat report. GuildExpeditionBoss
/// is the only type here with logic: its computed properties parse bossFrameId as an int and look
/// up boss details through DataHelper on each read.
/// </summary>
public class ActorGuildExpeditionDashboard {
    
    //当前可参加的赛季
    public GuildExpeditionSeasonRecord currentSeason;
    
    //自己所属的赛季,如果不存在为空,在此赛季请求进入，可参与本赛季的比赛
    public ActorGuildExpeditionRecord actorSeason;

}

//公会远征赛季记录
public class GuildExpeditionSeasonRecord
{

    //公会Id
    public int guildId;

    //赛季
    public GuildExpeditionSeason season;

    //公会远征积分排名
    public int points;

    //公会状态 1:报名中 2成功 3失败
    public int status;
    
    //个人公会远征积分排名，前3名前端展示
    public System.Collections.Generic.Dictionary<string, GuildExpeditionActorRanking> rankings;

}

public class ActorGuildExpeditionRecord
{
    
    //新手引导触发，累积大于3 可触发增加次数
    public int bonusChancePoints;
    
    //次数次数,该计数记录客户端在线过程步累计，当客户端在线的时间，需要增加，充值和扣费操作
    public TimeValueBean bonusChanceDailyCount;
    
    //收集，本次赛季记录的前三支队伍，CombatCapacity 战力 
    public GuildExpeditionTopTeamBean topTeam;
    
    //赛季ID
    public GuildExpeditionSeasonRecord season;
    
    //公会Id
    public int guildId;
    
    //获得本赛季进入次数
    public int bonusChance;
    
    //计数 仅记录购买成功的次数,显示可购买次数 最大3-购买次数
    public int purchaseChance;
    
    //挑战boss次数
    public int combatCount;

    //最大通关难度,=0 未通关
    public int passedDifficulty;

    //积分
    public int credit;
    
    public int status;
    
    //从0为起点通关本次商定指定的数量
    public int siteId;

}

/// <summary>
/// Inherits PvpResponseMessageVO, so it carries that type's members alongside the new dashboard and
/// statistic.
/// </summary>
public class FinishGuildExpeditionCombatResult : PvpResponseMessageVO
{

    public ActorGuildExpeditionDashboard dashboard;
    public GuildExpeditionCombatStatistic statistic;
    
}

public class GuildExpeditionActorRanking
{
    //玩家信息 昵称，头像，称号           
    public ActorInfoVO actor;
        
    //玩家最阐述难度
    public int passedDifficulty;
        
    //玩家积分
    public int credit;   
      
    //排名
    public int ranking;
           
    //玩家所公布战队排名前三的队伍
    public GuildExpeditionTopTeamBean topTeam;


}

public class GuildExpeditionTopTeamBean
{
    //公布最强的战队信息，团队战力前三的信息
    public System.Collections.Generic.List<int> team;
    public int credit;

}

public class GuildExpeditionSeason
{
    //赛季ID
    public int id;
    public int sn;

    //容错时间
    public long viewTime;

    //赛季开始时间
    public long beginTime;

    //赛季结束时间
    public long endTime;

    //晋级名额
    public int promoNumber;

    public System.Collections.Generic.Dictionary<string, GuildExpeditionBoss> bosses;
}

public class GuildExpeditionBoss
{
    //赛季ID
    public int seasonId;

    public int sn;

    //挑战boss开始时间
    public long beginTime;

    //赠送挑战次数
    public int freeTickets;

    //bossFrameId
    public string bossFrameId;
    
    public System.Collections.Generic.Dictionary<string, int> sites;

    public System.Collections.Generic.Dictionary<string, int> bossId;

    /// <summary>
    /// Each computed property calls int.Parse on bossFrameId, so a null or non-numeric id throws at
    /// read time, and nothing is cached between reads.
    /// </summary>
    public string resourceCode {
        get {

            return DataHelper.GetBossInfo(int.Parse(bossFrameId)).resourceCode;
        }
    }
    public string[] tips
    {
        get
        {

            // The tips text is split on ';', for example "a;b" gives two entries, "a" and "b".
            return DataHelper.GetBossInfo(int.Parse(bossFrameId)).tips.Split(';');
        }
    }

    public string bossTitle
    {
        get
        {

            return DataHelper.GetBossInfo(int.Parse(bossFrameId)).bossTitle;
        }
    }
    public string bossName
    {
        get
        {

            return DataHelper.GetBossInfo(int.Parse(bossFrameId)).bossName;
        }
    }

    public string bossInfo
    {
        get
        {

            return DataHelper.GetBossInfo(int.Parse(bossFrameId)).bossInfo;
        }
    }

}

/// <summary>
/// Credit breakdown per category; totalCredit is stored as received and is not summed here.
/// </summary>
public class GuildExpeditionCombatStatistic
{
    public int difficultyCredit;
    public int damageCredit;
    public int roundCredit;
    public int survivalCredit;
    public int totalCredit;

    // 公会远征积分
    public int guildExpeditionPoints;
}

/// <summary>
/// Pairs the server's finish result with a combat report.
/// </summary>
public class CombatResult
{
    public FinishGuildExpeditionCombatResult serverResult;
    public CombatReportVO combatReport;
}

public class BuyExpeditionTicket
{
    public int amount;
}

public class ExpeditionPoint
{
    public int amount;
}
