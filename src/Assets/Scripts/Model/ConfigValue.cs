/*
 * Holds one configuration key/value pair and offers typed static accessors for known keys.
 * ValueTransform turns a raw value into the type its key needs: an int, a list of Money, a single
 * Money, a weekly-event open condition or an int-to-int dictionary, returning values of any other
 * key unchanged. Each getter fetches a value with DataHelper.GetConfigValue and then converts it
 * with Convert or Utils.CheckInt, or casts it with as; a cast yields null unless the stored object
 * already has the transformed type. GetArenaEndCDTimeCost is the one getter that applies
 * ValueTransform itself before casting.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ConfigValue : CModel
{
	/// <summary>
	/// Each key constant's value equals its own name, so switch cases compare against the key
	/// strings directly.
	/// </summary>
	private const string MAX_ACTOR_LEVEL = "MAX_ACTOR_LEVEL";
	//买体力花费
	private const string BUYING_FITNESS_COSTS = "BUYING_FITNESS_COSTS";

	private const string ARENA_TICKET_COSTS = "ARENA_TICKET_COSTS";

	private const string ARENA_DAILY_FREE_CHALLENGE_CHANCE = "ARENA_DAILY_FREE_CHALLENGE_CHANCE";

	//pvp结束重置cd花费
	private const string ARENA_CD_RESET_COST = "ARENA_CD_RESET_COST";

	//pvp结束cd时间戳 
	private const string ARENA_CD_TIME = "ARENA_CD_TIME";

	private const string CHANGE_ACTOR_NAME_COST = "CHANGE_ACTOR_NAME_COST";

	//竞技场前三的稀有度限制
	private const string PVP_RARITY_LIMIT = "PVP_RARITY_LIMIT";

	//天梯赛赛季挑战的勋章等级
	private const string LADDER_SEASON_CHALLENGE_REQUIRED = "LADDER_SEASON_CHALLENGE_REQUIRED";

	//天梯赛周赛挑战的勋章等级
	private const string LADDER_WEEKLY_CHALLENGE_REQUIRED = "LADDER_WEEKLY_CHALLENGE_REQUIRED";

	private const string LADDER_DAILY_KILLING_REQUIRED = "LADDER_DAILY_KILLING_REQUIRED";

	//天梯赛每日最大奖励次数
	private const string LADDER_WINNER_REWARD_LIMIT_PER_DAY = "LADDER_WINNER_REWARD_LIMIT_PER_DAY";

	//行会改名花费
	private const string CHANGE_GUILD_NAME_COST = "CHANGE_GUILD_NAME_COST";

	//公会建立花费
	private const string CREATE_GUILD_COST = "CREATE_GUILD_COST";

	//行会人数可以随身雇佣兵
	private const string MEMBERSHIP_EXTRA_ENTRUST_WORKER = "MEMBERSHIP_EXTRA_ENTRUST_WORKER";

	//月卡许愿次数加成
	private const string MEMBERSHIP_EXTRA_MINE_FREE_CHALLENGES = "MEMBERSHIP_EXTRA_MINE_FREE_CHALLENGES";

	//行会捐精力上限加成
	private const string MEMBERSHIP_EXTRA_DONATION_LIMIT = "MEMBERSHIP_EXTRA_DONATION_LIMIT";

	//加入工会最低等级
	private const string GUILD_MIN_ACTOR_LEVEL = "GUILD_MIN_ACTOR_LEVEL";

	//工会挑战任务替换次数
	private const string DAILY_TASK_REPLACE_LIMIT = "DAILY_TASK_REPLACE_LIMIT";

	//公会战第一轮浮士DONATION POINT锁定
	private const string GUILD_FIRST_DONATION_PENDDING = "GUILD_FIRST_DONATION_PENDDING";

	//公会战第一轮浮士BORROW POINT锁定
	private const string GUILD_FIRST_REQUEST_PENDDING = "GUILD_FIRST_REQUEST_PENDDING";

	//公会浮士数目
	private const string GUILD_SIZE = "GUILD_SIZE";

	//排行榜不在前几名的排名 
	private const string RANKING_NOT_IN_TOP = "RANKING_NOT_IN_TOP";

	//公会精通试炼 用月卡奖励额外 POINT 
	private const string GUILD_MONTHLY_CARD_REWARD_POINTS = "GUILD_MONTHLY_CARD_REWARD_POINTS";

	//跳过广告 赠送钻石数量 
	private const string SKIP_ADS_GET_GOLD = "SKIP_ADS_GET_GOLD";

	//周活动开放条件 
	private const string WEEKLY_EVENT_OPEN_CONDITION = "WEEKLY_EVENT_OPEN_CONDITION";

	//友谊赛标准等级 
	private const string FRIENDLY_BATTLE_STANDARD_LEVEL = "FRIENDLY_BATTLE_STANDARD_LEVEL";

	//pvp 投降积分惩罚 
	private const string PVP_SURRENDER_POINT = "PVP_SURRENDER_POINT";

	//挂机攻略次数 
	private const string ENDLESSWAR_FAST_RAID = "ENDLESSWAR_FAST_RAID";

	//公会门票上限 
	private const string GUILD_TICKETS_LIMIT = "GUILD_TICKETS_LIMIT";

	//PVP门票免费公告
	private const string GUILD_BOSS_PVP_FREE_TICKET = "GUILD_BOSS_PVP_FREE_TICKET";

	//公会惩罚时间
	private const string GUILD_PUNISHMENT_TIME = "GUILD_PUNISHMENT_TIME";

	public ConfigValue ()
	{
	}

	public string key {
		get; set;
	}

	public object value {
		get; set;
	}

	/// <summary>
	/// Keys missing from the switch, such as ARENA_CD_TIME, GUILD_SIZE and the membership keys,
	/// return val untouched.
	/// </summary>
	public static object ValueTransform (string key, object val)
	{
		switch (key) {
		case MAX_ACTOR_LEVEL:
		case ARENA_DAILY_FREE_CHALLENGE_CHANCE:
		case LADDER_SEASON_CHALLENGE_REQUIRED:
		case LADDER_WEEKLY_CHALLENGE_REQUIRED:
		case LADDER_WINNER_REWARD_LIMIT_PER_DAY:
		case LADDER_DAILY_KILLING_REQUIRED:
		case FRIENDLY_BATTLE_STANDARD_LEVEL:
		case PVP_SURRENDER_POINT:
			// Convert.ToInt32 takes numeric strings or boxed numbers; a null val gives 0 and a
			// non-numeric string throws FormatException.
			return Convert.ToInt32 (val);
		case BUYING_FITNESS_COSTS:
		case ARENA_TICKET_COSTS:
			// Produces the per-count cost lists that BuyFitnessCost and GetArenaCurrentTicketCost
			// index; a null val throws on ToString.
			return FieldTransform.MoniesTransform (val.ToString ());
		case ARENA_CD_RESET_COST:
		case CHANGE_ACTOR_NAME_COST:
		case CHANGE_GUILD_NAME_COST:
		case CREATE_GUILD_COST:
			return FieldTransform.MoneyTransform (val.ToString ());
		case WEEKLY_EVENT_OPEN_CONDITION:
			return FieldTransform.WeeklyEventOpenConditionTransform (val.ToString ());
		// Items are split on ';' and each item on '|', the first number becoming the key and the
		// second the value; for example "3|1;4|2" gives {3:1, 4:2}, and a repeated key keeps its
		// last value.
		case PVP_RARITY_LIMIT: {
			Dictionary<int, int> rarityLimit = new Dictionary<int, int> ();
			string[] items = FieldTransform.StringArrayTransform (val.ToString (), ';');
			foreach (string text in items) {
				int[] pair = FieldTransform.IntArrayTransform (text, '|');
				rarityLimit [pair [0]] = pair [1];
			}
			return rarityLimit;
		}
		}
		return val;
	}

	public static int GetMaxActorLevel ()
	{
		// Convert.ToInt32 accepts both the raw value and the int from ValueTransform, so this
		// works either way.
		return Convert.ToInt32 (DataHelper.GetConfigValue (MAX_ACTOR_LEVEL));
	}

	public static int GetArenaDailyFreeChallengeChance ()
	{
		return Convert.ToInt32 (DataHelper.GetConfigValue (ARENA_DAILY_FREE_CHALLENGE_CHANCE));
	}

	public static List<Money> GetFitnessCosts ()
	{
		// The as cast returns null if the stored value is still the raw string instead of a
		// List<Money>.
		return DataHelper.GetConfigValue (BUYING_FITNESS_COSTS) as List<Money>;
	}

	public static List<Money> GetArenaTicketCosts ()
	{
		return DataHelper.GetConfigValue (ARENA_TICKET_COSTS) as List<Money>;
	}

	public static long GetCDTime ()
	{
		// Adds the configured ARENA_CD_TIME to the current server time in milliseconds, giving an
		// absolute end time; 600000 at server time T yields T + 600000.
		return Convert.ToInt64 (DataHelper.GetConfigValue (ARENA_CD_TIME)) + TimeUtil.ServerMilliseconds;
	}

	public static Money GetChangeNameCost ()
	{
		// The Money getters rely on the stored value already being a Money; otherwise they return
		// null.
		return DataHelper.GetConfigValue (CHANGE_ACTOR_NAME_COST) as Money;
	}

	public static Money GetChangeGuildNameCost ()
	{
		return DataHelper.GetConfigValue (CHANGE_GUILD_NAME_COST) as Money;
	}

	public static Money GetCreateGuildMoney ()
	{
		return DataHelper.GetConfigValue (CREATE_GUILD_COST) as Money;
	}

	public static int GetLadderSeasonChallengeRequired ()
	{
		return Convert.ToInt32 (DataHelper.GetConfigValue (LADDER_SEASON_CHALLENGE_REQUIRED));
	}

	public static int GetLadderDailyChallengeRequired ()
	{
		return Convert.ToInt32 (DataHelper.GetConfigValue (LADDER_DAILY_KILLING_REQUIRED));
	}

	public static int GetLadderWeeklyChallengeRequired ()
	{
		return Convert.ToInt32 (DataHelper.GetConfigValue (LADDER_WEEKLY_CHALLENGE_REQUIRED));
	}

	public static int GetLadderWinnerRewardLimitPerDay ()
	{
		return Convert.ToInt32 (DataHelper.GetConfigValue (LADDER_WINNER_REWARD_LIMIT_PER_DAY));
	}

	public static int GetMembershipExtraEntrustWorker ()
	{
		return Convert.ToInt32 (DataHelper.GetConfigValue (MEMBERSHIP_EXTRA_ENTRUST_WORKER));
	}

	public static int GetMembershipExtraMineFreeChallenges ()
	{
		return Convert.ToInt32 (DataHelper.GetConfigValue (MEMBERSHIP_EXTRA_MINE_FREE_CHALLENGES));
	}

	public static int GetMembershipExtraDonationLimit ()
	{
		return Convert.ToInt32 (DataHelper.GetConfigValue (MEMBERSHIP_EXTRA_DONATION_LIMIT));
	}

	public static int GetGuildMinActorLevel ()
	{
		return Convert.ToInt32 (DataHelper.GetConfigValue (GUILD_MIN_ACTOR_LEVEL));
	}

	public static int GetDailyTaskReplaceLimit ()
	{
		return Convert.ToInt32 (DataHelper.GetConfigValue (DAILY_TASK_REPLACE_LIMIT));
	}

	/// <summary>
	/// count is 1-based and clamped to the last entry: with three costs, count 1 reads index 0 and
	/// count 5 reads index Math.Min(4, 2) = 2. A count of 0 or less gives a negative index and
	/// throws ArgumentOutOfRangeException, as does an empty list.
	/// </summary>
	public static Money BuyFitnessCost (int count)
	{
		List<Money> fitnessCosts = GetFitnessCosts ();
		return fitnessCosts [Math.Min (count - 1, fitnessCosts.Count - 1)];
	}

	public static Money GetArenaCurrentTicketCost (int count)
	{
		// Same 1-based clamping as BuyFitnessCost, over the arena ticket cost list.
		List<Money> arenaTicketCosts = GetArenaTicketCosts ();
		return arenaTicketCosts [Math.Min (count - 1, arenaTicketCosts.Count - 1)];
	}

	public static Money GetArenaEndCDTimeCost ()
	{
		// Runs the raw stored value through ValueTransform here, whereas the other Money getters
		// cast the stored value directly.
		object obj = ValueTransform (ARENA_CD_RESET_COST, DataHelper.GetConfigValue (ARENA_CD_RESET_COST));
		return obj as Money;
	}

	public static Dictionary<int, int> GetPvpRarityLimit ()
	{
		// Non-null only if the stored value is already the dictionary built by ValueTransform's
		// PVP_RARITY_LIMIT branch.
		return DataHelper.GetConfigValue (PVP_RARITY_LIMIT) as Dictionary<int, int>;
	}

	public static long GetGuildFirstDonationPendding ()
	{
		// Read as a long with Convert.ToInt64 and returned unscaled.
		return Convert.ToInt64 (DataHelper.GetConfigValue (GUILD_FIRST_DONATION_PENDDING));
	}

	public static long GetGuildFirstRequestPendding ()
	{
		return Convert.ToInt64 (DataHelper.GetConfigValue (GUILD_FIRST_REQUEST_PENDDING));
	}

	public static int GetGuildSize ()
	{
		return Convert.ToInt32 (DataHelper.GetConfigValue (GUILD_SIZE));
	}

	public static int GetRankingSize ()
	{
		return Convert.ToInt32 (DataHelper.GetConfigValue (RANKING_NOT_IN_TOP));
	}

	public static int GetGuildMonthCardRewardPiont ()
	{
		return Convert.ToInt32 (DataHelper.GetConfigValue (GUILD_MONTHLY_CARD_REWARD_POINTS));
	}

	public static int GetEndlesswarFastRaid ()
	{
		return Convert.ToInt32 (DataHelper.GetConfigValue (ENDLESSWAR_FAST_RAID));
	}

	public static int GetGuildTicketsLimit ()
	{
		return Convert.ToInt32 (DataHelper.GetConfigValue (GUILD_TICKETS_LIMIT));
	}

	public static string GetGuildExpeditionPvpFreeTicket ()
	{
		// Returned as text; GUILD_BOSS_PVP_FREE_TICKET has no ValueTransform case, so this is the
		// value as stored.
		return Convert.ToString (DataHelper.GetConfigValue (GUILD_BOSS_PVP_FREE_TICKET));
	}

	public static int GetSkipAdGetGold ()
	{
		return Utils.CheckInt (DataHelper.GetConfigValue (SKIP_ADS_GET_GOLD));
	}

	public static WeeklyEventOpenCondition GetWeeklyEventOpenCondition ()
	{
		return DataHelper.GetConfigValue (WEEKLY_EVENT_OPEN_CONDITION) as WeeklyEventOpenCondition;
	}

	/// <summary>
	/// 获取友谊赛推荐等级
	/// </summary>
	/// <returns>The friendly battle standard level.</returns>
	public static int GetFriendlyBattleStandardLevel ()
	{
		return Utils.CheckInt (DataHelper.GetConfigValue (FRIENDLY_BATTLE_STANDARD_LEVEL));
	}

	/// <summary>
	/// PVP投降积分惩罚
	/// </summary>
	/// <returns>The pvp surrender point.</returns>
	public static int GetPvpSurrenderPoint ()
	{
		return Utils.CheckInt (DataHelper.GetConfigValue (PVP_SURRENDER_POINT));
	}

	/// <summary>
	/// 公会惩罚时间
	/// </summary>
	/// <returns>The guild puntshment time.</returns>
	public static long GetGuildPuntshmentTime ()
	{
		// Scales the configured minutes to milliseconds: 30 becomes 30 * 1000 * 60 = 1,800,000.
		// The product is computed in int before widening to long, so values above 35,791 overflow.
		return Utils.CheckInt (DataHelper.GetConfigValue (GUILD_PUNISHMENT_TIME)) * 1000 * 60;
	}
}
