/*
 * Defines view records for arena, ranking-chest, ladder and daily check-in screens. Each record is
 * filled by a static Initialize factory that copies fields from game models or from the global
 * GameData.actor. Most values are fixed when the record is created. Members such as
 * freeChallengeCount, buyChallengeCount, GetInStatus and GetCountDown instead read config, actor
 * data, PlayerPrefs or server time on every call. Several classes have overloads for different
 * sources, and any field an overload does not set keeps its type default. Card counts map
 * dictionary keys 0 to 4 onto the white, green, blue, purple and orange fields, and a missing key
 * reads as 0.
 */
using System; 
using System.Collections.Generic;
using UnityEngine;

public class ArenaBasicInfoVO
{
    public int mapId { get; set; }

    //排名
    public int ranking { get; set; }
    //挑战次数
    public int challengeCount { get; set; }
    //CD时间
    public long cdTime { get; set; }
    //历史最高记录
    public int highestRanking { get; set; }

    public bool freeNameChange { get; set; }

    /// <summary>
    /// Copies the dashboard's site id and, from its record, the current ranking, today's challenge
    /// count, cd time and highest ranking. arena.record is dereferenced without a check, so it must
    /// be non-null. freeNameChange comes from the global actor, not from the dashboard.
    /// </summary>
    public static ArenaBasicInfoVO Initialize(ActorArenaDashboard arena)
    {
        ActorArenaRecord record = arena.record;
        ArenaBasicInfoVO vo = new ArenaBasicInfoVO();
        vo.mapId = arena.siteId;
        vo.ranking = record.currentRanking;
        vo.challengeCount = record.todayChallengeCount;
        vo.cdTime = record.cdTime;
        vo.highestRanking = record.highestRanking;
        vo.freeNameChange = GameData.actor.freeNameChange;
        return vo;
    }

    /**
     * 免费挑战次数
     * */
    public int freeChallengeCount
    {
        // Re-read from config and cast to int on every access, so a changed config value shows up
        // without rebuilding the record.
        get
        {
            var arenaFreeChallengeChance = DataHelper.GetConfigValue("ARENA_DAILY_FREE_CHALLENGE_CHANCE");
            return (int)arenaFreeChallengeChance;
        }
    }
    /**
     * 已经购买的次数
     * */
    public int buyChallengeCount
    {
        get
        {
            // Comes from the actor's daily values rather than the arena record, and is also
            // re-read on every access.
            return GameData.actor.dailyValue.arenaTicketPurchaseCount;
        }
    }

    /**
     * 竞技场入场送卡状态
     * */
    public int GetInStatus()
    {
        // The preference key ends with the actor id, so the stored tip flag is kept separately for
        // each actor on the device. GetString returns its default for a missing key, which is not
        // "tip_over", so an unset flag still leads to 2 below.
        String value = PlayerPrefs.GetString("arena_first_in_top_rank_tiped" + GameData.actor.id);
        // Status 1 when both highestRanking and ranking are 0.
        if (highestRanking == 0 && ranking == 0)
        {
            return 1;
        }
        else if (highestRanking == 0 && ranking == 1)
        {
            // Status 2 when ranking is 1, highestRanking is still 0 and the stored flag is not
            // "tip_over". Once that flag is stored, this case falls through to -1. Example:
            // ranking 1, highestRanking 0 and no flag gives 2, while any nonzero highestRanking
            // gives -1.
            if (value == null || !value.Equals("tip_over"))
            {
                return 2;
            }
        }
        return -1;
    }

    /**
     * 获取每日倒计时截至时间
     * */
    public static long GetCountDown()
    {
        // The deadline is 21:00 on the date from TimeUtil.ServerUtcDate, and at or after 21:00 it
        // moves to the next day. Example: 22:30 gives 21:00 tomorrow, and 20:59 gives 21:00 today.
        // The return value is the deadline itself as converted by TimeUtil.DateToMilliseconds, not
        // the time remaining.
        DateTime time = TimeUtil.ServerUtcDate;
        int HOUR = time.Hour;
        DateTime deadline = new DateTime(time.Year, time.Month, time.Day, 21, 0, 0);
        if (HOUR >= 21)
        {
            // AddDays rolls over month and year boundaries correctly.
            deadline = deadline.AddDays(1);
        }
        long countDown = TimeUtil.DateToMilliseconds(deadline);
        return countDown;
    }
}

/// <summary>
/// Reward-chest view with three factories. Only the first fills every field. The second leaves
/// animation null, and the third leaves specialCardVo null and availableTime 0. state defaults to
/// ChestState.idle in all three.
/// </summary>
public class ActorRankingAwardVO
{
    public AwardVO awardVo { get; set; }
    public CategoryCardVO specialCardVo { get; set; }
    public long availableTime { get; set; }
    public ChestState state { get; set; }
    public string animation { get; set; }

    public static ActorRankingAwardVO Initialize(ArenaDailyRankingChest dailyRankingChest, ChestState chestState = ChestState.idle)
    {
        // The special mercenary is taken from the chest itself. The chest and its resource are
        // both dereferenced here, so both must be non-null.
        var specialMercenary = dailyRankingChest.chest.GetSpecialMercenary();

        var vo = new ActorRankingAwardVO();
        vo.awardVo = AwardVO.Initialize(dailyRankingChest.chest);
        vo.specialCardVo = CategoryCardVO.Initialize(specialMercenary);
        vo.availableTime = dailyRankingChest.availableTime;
        vo.animation = dailyRankingChest.chest.resource.animation;
        vo.state = chestState;
        return vo;
    }

    public static ActorRankingAwardVO Initialize(Chest chest, Mercenary specialMercenary, long seasonEndTime, ChestState chestState = ChestState.idle)
    {

        var vo = new ActorRankingAwardVO();
        vo.awardVo = AwardVO.Initialize(chest);
        vo.state = chestState;
        // Here availableTime holds the season end time passed in by the caller, not a time read
        // from the chest.
        vo.availableTime = seasonEndTime;
        vo.specialCardVo = CategoryCardVO.Initialize(specialMercenary);
        return vo;
    }

    public static ActorRankingAwardVO Initialize(Chest chest, ChestState chestState = ChestState.idle)
    {
        var vo = new ActorRankingAwardVO();
        vo.awardVo = AwardVO.Initialize(chest);
        vo.state = chestState;
        vo.animation = chest.resource.animation;
        return vo;
    }
}

public class ArenaDailyOpendAwardVO
{
    public long moneyCount { get; set; }
    public int whiteCardCount { get; set; }
    public int greenCardCount { get; set; }
    public int blueCardCount { get; set; }
    public int purpleCardCount { get; set; }
    public int orangeCardCount { get; set; }
    public CategoryCardVO specialCardVo { get; set; }

    public static ArenaDailyOpendAwardVO Initialize(ActorChest chest)
    {
        ArenaDailyOpendAwardVO vo = new ArenaDailyOpendAwardVO();
        // Key 91 of the opened chest's moneys is read with TryGetValue, which leaves 0 when the
        // key is absent.
        var money = chest.moneys;
        if (money != null)
        {
            int moneyCount;
            money.TryGetValue(91, out moneyCount);
            vo.moneyCount = moneyCount;
            // The special card is looked up only inside the moneys branch. A chest with null
            // moneys therefore gets no specialCardVo even when specialMercenary is set. The card
            // is also skipped when GetSpecialMercenary returns null.
            if (chest.specialMercenary != null)
            {
                Mercenary mercenary = chest.GetSpecialMercenary();
                if (mercenary != null)
                {
                    vo.specialCardVo = CategoryCardVO.Initialize(mercenary);
                }
            }
        }
        // Keys 0 to 4 fill the five color counts in order, and a missing key gives 0. A null
        // mercenaries dictionary leaves all five counts at 0.
        var mercenaries = chest.mercenaries;
        if (mercenaries != null)
        {
            vo.whiteCardCount = !chest.mercenaries.ContainsKey(0) ? 0 : mercenaries[0];
            vo.greenCardCount = !mercenaries.ContainsKey(1) ? 0 : mercenaries[1];
            vo.blueCardCount = !mercenaries.ContainsKey(2) ? 0 : mercenaries[2];
            vo.purpleCardCount = !mercenaries.ContainsKey(3) ? 0 : mercenaries[3];
            vo.orangeCardCount = !mercenaries.ContainsKey(4) ? 0 : mercenaries[4];
        }
        return vo;
    }
}

public class AwardVO
{
    public long maxMoneyCount { get; set; }
    public long minMoneyCount { get; set; }
    public int totalCardAmount { get; set; }
    public int whiteCardCount { get; set; }
    public int greenCardCount { get; set; }
    public int blueCardCount { get; set; }
    public int purpleCardCount { get; set; }
    public int orangeCardCount { get; set; }
    public long crystalCount { get; set; }

    /// <summary>
    /// Counts how many of blue, purple, orange and crystal are positive, giving a result from 0 to
    /// 4. White, green and money are never counted. Example: blue 3, purple 0, orange 1 and crystal
    /// 0 gives 2.
    /// </summary>
    public int awardCount()
    {
        int awardCount = 0;

        if (blueCardCount > 0)
        {
            awardCount++;
        }
        if (purpleCardCount > 0)
        {
            awardCount++;
        }
        if (orangeCardCount > 0)
        {
            awardCount++;
        }
        if (crystalCount > 0)
        {
            awardCount++;
        }
        return awardCount;
    }

    /// <summary>
    /// A null chest returns null rather than an empty record.
    /// </summary>
    public static AwardVO Initialize(Chest chest)
    {
        if (chest == null)
        {
            return null;
        }
        var vo = new AwardVO();

        var money = chest.money;
        if (money != null)
        {
            // Key 91 holds a range whose max and min go to maxMoneyCount and minMoneyCount. An
            // absent key leaves both at 0.
            RangeBean moneys;
            money.TryGetValue(91, out moneys);
            if (moneys != null)
            {
                vo.maxMoneyCount = moneys.max;
                vo.minMoneyCount = moneys.min;
            }

            // Key 92 is also a range, but only its min is kept, as crystalCount.
            RangeBean crystals;
            money.TryGetValue(92, out crystals);
            if (crystals != null)
            {
                vo.crystalCount = crystals.min;
            }
        }

        // totalCardAmount is taken directly from the chest, not summed from the five color counts
        // below.
        vo.totalCardAmount = chest.totalMercenaryAmount;
        var mercenaries = chest.mercenaries;
        if (mercenaries != null)
        {
            vo.whiteCardCount = !chest.mercenaries.ContainsKey(0) ? 0 : mercenaries[0];
            vo.greenCardCount = !mercenaries.ContainsKey(1) ? 0 : mercenaries[1];
            vo.blueCardCount = !mercenaries.ContainsKey(2) ? 0 : mercenaries[2];
            vo.purpleCardCount = !mercenaries.ContainsKey(3) ? 0 : mercenaries[3];
            vo.orangeCardCount = !mercenaries.ContainsKey(4) ? 0 : mercenaries[4];
        }

        return vo;
    }

    /// <summary>
    /// Builds the record from ladder rewards. Money is a single amount, so min and max are equal.
    /// Each present key contributes its amount. crystalCount and totalCardAmount stay 0. Both
    /// arguments are dereferenced without null checks.
    /// </summary>
    public static AwardVO Initialize(Dictionary<int, LadderGradeMercenaryReward> mercenaries, Money money)
    {
        var vo = new AwardVO();

        vo.maxMoneyCount = money.amount;
        vo.minMoneyCount = money.amount;
        vo.whiteCardCount = !mercenaries.ContainsKey(0) ? 0 : mercenaries[0].amount;
        vo.greenCardCount = !mercenaries.ContainsKey(1) ? 0 : mercenaries[1].amount;
        vo.blueCardCount = !mercenaries.ContainsKey(2) ? 0 : mercenaries[2].amount;
        vo.purpleCardCount = !mercenaries.ContainsKey(3) ? 0 : mercenaries[3].amount;
        vo.orangeCardCount = !mercenaries.ContainsKey(4) ? 0 : mercenaries[4].amount;

        return vo;
    }
}

public class ChallengerHeadVO
{
    public long id { get; set; }
    public int level { get; set; }
    public string flagImage { get; set; }
    public string headerImage { get; set; }
    public string borderImage { get; set; }

    public static ChallengerHeadVO Initialize(ActorInfo actorInfo)
    {
        var faceResource = actorInfo.face.resource;
        var titleResource = actorInfo.title.resource;

        var vo = new ChallengerHeadVO();
        vo.id = actorInfo.id;
        vo.level = actorInfo.level;
        // A missing face or title resource gives an empty image name, but face and title
        // themselves must be non-null.
        vo.headerImage = faceResource == null ? String.Empty : faceResource.tinyIcon;
        vo.borderImage = titleResource == null ? String.Empty : titleResource.tinyIcon;
        vo.flagImage = actorInfo.country.icon;
        return vo;
    }

    public static ChallengerHeadVO Initialize(RaceActor raceActor)
    {
        var vo = new ChallengerHeadVO();
        // The string id is parsed with int.Parse, which throws on non-numeric text or on values
        // outside the int range. The result is then widened into the long id.
        vo.id = int.Parse(raceActor.id);
        vo.level = raceActor.level;
        vo.headerImage = raceActor.actorFace == null ? String.Empty : raceActor.actorFace.resource.tinyIcon;
        // The border here uses resource.icon, while the ActorInfo overload uses tinyIcon. A null
        // actorFace or actorTitle gives an empty name, but one that is present must have a
        // resource.
        vo.borderImage = raceActor.actorTitle == null ? String.Empty : raceActor.actorTitle.resource.icon;
        vo.flagImage = raceActor.actorCountry.icon;
        return vo;
    }
}

public class ChallengerVO
{
    public long id { get; set; }
    public ChallengerHeadVO headerVo { get; set; }
    public int rank { get; set; }
    public String name { get; set; }
    public String guildName { get; set; }
    public FormationVO formationVo { get; set; }

    public static ChallengerVO Initialize(int siteId, ActorArenaInfo arenaInfo)
    {
        GuildInfoVO guildInfo = arenaInfo.combatForm.actorInfo.guild;
        ActorInfo actorInfo = arenaInfo.combatForm.actorInfo;
        var vo = new ChallengerVO();
        vo.id = arenaInfo.combatForm.actorInfo.id;
        vo.rank = arenaInfo.currentRanking;
        vo.name = arenaInfo.combatForm.actorInfo.name;
        // A null guild shows the localized ARENA_TEXT_44 text instead of a guild name.
        vo.guildName = guildInfo == null ? APIGame.LOC_TEXT("ARENA_TEXT_44") : guildInfo.name; 
        vo.headerVo = ChallengerHeadVO.Initialize(arenaInfo.combatForm.actorInfo);
        // The opponent's formation is built from the arena info for the given site, using
        // FormType.Attack.
        vo.formationVo = FormationVO.InitializeDefenseFormation(siteId, arenaInfo, FormationVO.FormType.Attack);
        return vo;
    }
}

public class CombatHistoryVO
{
    public long combatId { get; set; }
    public long time { get; set; }
    public string name { get; set; }
    public string guildName { get; set; }
    public bool victory { get; set; }
    public double rankingChanges { get; set; }
    public ChallengerHeadVO challengerHeadVo { get; set; }


    public static CombatHistoryVO Initialize(ArenaCombatHistory history)
    {
        var challenger = history.rival;

        var vo = new CombatHistoryVO();
        vo.combatId = history.combatId;
        vo.time = history.challengeTime;
        vo.name = challenger.name;
        vo.guildName = challenger.guild == null ? APIGame.LOC_TEXT("ARENA_TEXT_44") : challenger.guild.name;
        vo.victory = history.victory;
        vo.rankingChanges = history.rankingChanges;
        vo.challengerHeadVo = ChallengerHeadVO.Initialize(challenger);
        return vo;
    }

    public static CombatHistoryVO Initialize(PvpLadderCombat history)
    {
        var challenger = history.opponent;

        var vo = new CombatHistoryVO();
        vo.combatId = history.id;
        // time is TimeUtil.ServerMilliseconds minus startTime, which is an elapsed span. The arena
        // overload instead stores the challenge time as given.
        vo.time = TimeUtil.ServerMilliseconds - history.startTime;
        vo.name = challenger.name;
        // A null or an empty guild name both fall back to the ARENA_TEXT_44 text.
        vo.guildName = string.IsNullOrEmpty(challenger.guildName) ? APIGame.LOC_TEXT("ARENA_TEXT_44") : challenger.guildName;
        // Ladder entries are always marked as not won, and rankingChanges carries the score
        // change.
        vo.victory = false;
        vo.rankingChanges = history.scoreChange;
        vo.challengerHeadVo = ChallengerHeadVO.Initialize(challenger);
        return vo;
    }
}

public class CheckInDailyVO
{
    public int checkDay { get; set; }
    public int status { get; set; }
    public int vipLevel { get; set; }
    public bool doubleAward { get; set; }
    public bool yellowGlow { get; set; }
    public bool greenGlow { get; set; }
    public int checkInEnable { get; set; }
    public int sn { get; set; }
    public StaticalCardVO staticalCardVo { get; set; }

    /**
     * 是否可以签到
     **/
    public static CheckInDailyVO Initialize(CheckIn checkIn, int day, int status)
    {
        // checkInEnable compares the entry's day with the day passed in. An earlier entry gives 1.
        // An equal day gives 0 when status is 0 and 1 otherwise. A later entry gives -1. Example
        // with day 5: entry day 3 gives 1, entry day 5 with status 0 gives 0, and entry day 7
        // gives -1.
        int canCheckIn = -1;
        if (checkIn.day < day)
        {
            canCheckIn = 1;
        }
        else if (checkIn.day == day)
        {
            canCheckIn = status == 0 ? 0 : 1;
        }
        else if (checkIn.day > day)
        {
            canCheckIn = -1;
        }

        var vo = new CheckInDailyVO();
        vo.checkDay = checkIn.day;
        vo.checkInEnable = canCheckIn;
        vo.status = status;
        vo.sn = checkIn.sn;
        vo.staticalCardVo = StaticalCardVO.Initialize(checkIn);
        return vo;
    }
}

public class CheckInMonthVo
{
    public int month { get; set; }
    public int day { get; set; }
    public int status { get; set; }

    public static CheckInMonthVo Initialize(ActorCheckIn actorCheckIn)
    {

        var vo = new CheckInMonthVo();
        vo.month = actorCheckIn.month;
        vo.day = actorCheckIn.day;
        vo.status = actorCheckIn.status;
        return vo;
    }

    /// <summary>
    /// Builds a record without an ActorCheckIn, with month, day and status all fixed at 1.
    /// </summary>
    public static CheckInMonthVo Initialize()
    {
        var vo = new CheckInMonthVo();
        vo.month = 1;
        vo.day = 1;
        vo.status = 1;
        return vo;
    }
}
