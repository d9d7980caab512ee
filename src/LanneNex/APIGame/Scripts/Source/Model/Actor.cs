/*
 * Holds the client-side state of the player's actor and keeps it in step with server change sets,
 * raising a named Notify event after each kind of change so views can refresh. Server deltas enter
 * through UpdateWithChanges, which hands each part to the attribute, money, time attribute,
 * chapter, mercenary, guild and chest updaters, while UpdateTasks, UpdateNewTitle and
 * RefreshActorStatus take their own payloads. Query methods read the same maps: money by currency
 * id, chapters by type then serial, and tasks by type then id. The membership checks match the
 * active subscription against the shop view model's membership list. Init must run after id is
 * set, because it loads the new-mercenary list from PlayerPrefs under an id-keyed entry that
 * UpdateMercenaries and RemoveNewMercenaryRecord write back. Several members read GameData.actor
 * rather than this, so their results come from that global actor.
 */
using FullSerializer;
using superFunction;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// FullSerializer reads and writes this type through ActorConverter instead of its default
/// reflection-based member mapping.
/// </summary>
[fsObject(Converter = typeof(ActorConverter))]
public class Actor : Model
{
    /// <summary>
    /// String keys passed to Notify to tell observers what changed; each value equals its constant
    /// name. This class raises ACTOR_CHANGED, NAME_CHANGED, EXP_CHANGED, LEVEL_CHANGED,
    /// MONEY_CHANGED, FITNESS_CHANGED, MERCENARY_CHANGED, CHAPTER_CHANGED,
    /// MERCENARY_NEW_FLAG_CHANGED, FACE_CHANGE, TOPUP_PONITS_CHANGED, TASK_STATUS_CHANGE,
    /// MEMBERSHIP_CHANGED and LOTTERY_TICKET_CHANGE, and it listens for NEW_TITLE_CLOSE.
    /// </summary>
    public const string ACTOR_CHANGED = "ACTOR_CHANGED";
    public const string NAME_CHANGED = "NAME_CHANGED";
    public const string EXP_CHANGED = "EXP_CHANGED";
    public const string LEVEL_CHANGED = "LEVEL_CHANGED";
    public const string MONEY_CHANGED = "MONEY_CHANGED";
    public const string FITNESS_CHANGED = "FITNESS_CHANGED";
    public const string MERCENARY_CHANGED = "MERCENARY_CHANGED";
    public const string ARENA_TICKET_CHANGED = "ARENA_TICKET_CHANGED";
    public const string CHAPTER_CHANGED = "CHAPTER_CHANGED";
    public const string MERCENARY_NEW_FLAG_CHANGED = "MERCENARY_NEW_FLAG_CHANGED";
    public const string ENDLESS_WAR_AWARD_CHANGED = "ENDLESS_WAR_AWARD_CHANGED";
    public const string ACTOR_BUY_CRYSTAL_SUCCESS = "ACTOR_BUY_CRYSTAL_SUCCESS";
    public const string ARENA_COMBAT_CLOSED = "ARENA_COMBAT_CLOSED";
    public const string ACTOR_MERCENARY_LEVEL_CHANGED = "ACTOR_MERCENARY_LEVEL_CHANGED";
    public const string COMBAT_REPORT_CLICK_NEXT = "COMBAT_REPORT_CLICK_NEXT";
    public const string FORMATION_CLICK_SAVE = "FORMATION_CLICK_SAVE";
    public const string TASK_PICK_CHANGE = "TASK_PICK_CHANGE";
    public const string TASK_STATUS_CHANGE = "TASK_STATUS_CHANGE";
    public const string TASK_OPEN_CHEST = "TASK_OPEN_CHEST";
    public const string TASK_DAILY_REPLACE = "TASK_DAILY_REPLACE";
    public const string TASK_DAILY_REFRESH = "TASK_DAILY_REFRESH";
    public const string FACE_CHANGE = "FACE_CHANGE";
    public const string TOPUP_PONITS_CHANGED = "TOPUP_PONITS_CHANGED";
    public const string REFRESH_EXPEDITION_TASK = "REFRESH_EXPEDITION_TASK";
    public const string UPDATE_EXPEDITION_TASK = "UPDATE_EXPEDITION_TASK";
    public const string DELETE_EXPEDITION_TASK = "DELETE_EXPEDITION_TASK";

    public const string MONTHLY_CARD_CHANGED = "MONTHLY_CARD_CHANGED";
    public const string MEMBERSHIP_CHANGED = "MEMBERSHIP_CHANGED";
    

    /// <summary>
    /// 购买促销品成功
    /// </summary>
    public const string ACTOR_BUY_PROMOTION_SUCCESS = "ACTOR_BUY_PROMOTION_SUCCESS";

    public const string ACTOR_BUY_IAP_PROMOTION_SUCCESS = "ACTOR_BUY_IAP_PROMOTION_SUCCESS";

    /// <summary>
    /// 促销品在购买过程中使用
    /// </summary>
    public const string ACTOR_BUY_PROMOTION_IAP = "ACTOR_BUY_PROMOTION_IAP";

    /// <summary>
    /// 购买过程结束
    /// </summary>
    public const string ACTOR_IAP_BUY_END = "ACTOR_IAP_BUY_END";

    /// <summary>
    /// 促销品时间结束
    /// </summary>
    public const string ACTOR_PROMOTION_TIME_OUT = "ACTOR_PROMOTION_TIME_OUT";

    public const string ACTOR_PVP_RANK_CHANGE = "ACTOR_PVP_RANK_CHANGE";
    public const string ENTRUST_CHANGE = "ENTRUST_CHANGE";
    public const string NEW_TITLE_CLOSE = "NEW_TITLE_CLOSE";
    public const string SHOP_DASHBOARD_CHANGED_HEAD = "SHOP_DASHBOARD_CHANGED_HEAD";

    public const string LOTTERY_TICKET_CHANGE = "LOTTERY_TICKET_CHANGE";
    public const string MEMBERSHIP_DURING_PAYMENT = "MEMBERSHIP_DURING_PAYMENT";

    public long id { get; set; }

    public GameUser user { get; set; }

    public string name { get; set; }

    public Face face { get; set; }

    public Title title { get; set; }

    public int level { get; set; }

    public int exp { get; set; }

    public bool noname { get; set; }

    public bool freeNameChange { get; set; }

    /// <summary>
    /// Balances keyed by currency id. UpdateMoney changes existing entries in place and adds
    /// missing ones.
    /// </summary>
    public Dictionary<int, Money> money { get; set; }

    public ActorTimeAttribute fitness { get; set; }

    public ActorDailyValue dailyValue { get; set; }

    public long createTime { get; set; }

    public long lastLoginTime { get; set; }

    public GuildInfoVO guild { get; set; }

    public int guildPoints { get; set; }

    public IntJsonMap<ActorMercenary> mercenaries { get; set; }

    /// <summary>
    /// Ids of mercenaries still flagged as new. This list stays null until Init assigns it, so
    /// HasNewMercenary, UpdateMercenaries and RemoveNewMercenaryRecord need Init to have run first.
    /// </summary>
    public List<int> newMercenaries { get; private set; }

    /// <summary>
    /// Outer key is the chapter type and inner key the chapter serial number, matching the lookup
    /// in GetActorChapter.
    /// </summary>
    public Dictionary<int, Dictionary<int, ActorChapter>> chapters { get; set; }

    public string status { get; set; }

    /// <summary>
    /// Cache of the parsed status string, filled on first read of actorStatus or by
    /// RefreshActorStatus.
    /// </summary>
    private ActorStatus m_actorStatus;
    public ActorTimeAttribute checkInRecord { get; set; }
    /// <summary>
    /// Reads the global GameData.actor's membershipTime, not this instance's, and gives 0 when that
    /// attribute is null.
    /// </summary>
    public int membershipTimeToDay { get { return GameData.actor.membershipTime == null ? 0 : GameData.actor.membershipTime.value; } }
    public bool log { get; set; }

    public string country { get; set; }

    public int topupPoints { get; set; }

    /// <summary>
    /// Outer key is the task type and inner key the task id. UpdateTasks creates both levels on
    /// demand.
    /// </summary>
    public IntJsonMap<IntJsonMap<ActorTask>> tasks { get; set; }

    /// <summary>
    /// Task id to a bean whose value holds the task status. UpdateTasks only maintains it when it
    /// is already non-null.
    /// </summary>
    public IntJsonMap<TimeValueBean> allTaskStatus { get; set; }

    public List<int> newTitles { get; set; }

    public ActorTimeAttribute monthlyCard { get; set; }

    public ActorMembership membership { get; set; }

    public ActorValue actorValue { get; set; }

    public ActorStatus actorStatus
    {
        get
        {
            // Parsing is lazy, so a status string set directly through the property is parsed on
            // the first read.
            if (m_actorStatus == null)
            {
                RefreshActorStatus(status);
            }
            return m_actorStatus;
        }
    }

    /// <summary>
    /// Filters the shop membership list down to offers whose membershipId equals the given level;
    /// the result is empty when none match.
    /// </summary>
    public List<ShopMembershipVO> GetCurMembershipList(int membershipId)
    {
        List<ShopMembershipVO> list = new List<ShopMembershipVO>();
        List<ShopMembershipVO> mList = APIGame.viewModelManager.shopViewModel.GetMembershipList();
        foreach (var item in mList)
        {
            if (item.iapMembership.membershipId == membershipId)
            {
                list.Add(item);
            }
        }
        return list;
    }

    public List<ShopMembershipVO> GetCurMembershipList()
    {
        List<ShopMembershipVO> list = new List<ShopMembershipVO>();
        List<ShopMembershipVO> mList = APIGame.viewModelManager.shopViewModel.GetMembershipList();
        foreach (var item in mList)
        {
            // GetSubNextLevel is evaluated again for every item, which walks the shop list each
            // time. For example, with current level 1 and maximum 3, only offers of level 2 are
            // kept.
            if (item.iapMembership.membershipId == GetSubNextLevel())
            {
                list.Add(item);
            }
        }
        return list;
    }

    /// <summary>
    /// The next tier is current plus one, capped at the highest tier offered. With current 1 and
    /// maximum 3 the result is 2. With current 3 and maximum 3 it stays 3. With no active
    /// subscription (0) and maximum 3 it is 1.
    /// </summary>
    public int GetSubNextLevel()
    {
        int result = GetCurSubscriptionLevel() + 1;
        if (GetMaxSubscriptionLevel() == GetCurSubscriptionLevel())
        {
            result = GetCurSubscriptionLevel();
        }
        return result;
    }

    public int GetCurSubscriptionLevel()
    {
        // An absent membership or one whose expiry in server milliseconds has already passed
        // counts as level 0. So do an empty shop list and an iapId that matches no shop item.
        if (membership == null || membership.subscription.expireTime < TimeUtil.ServerMilliseconds)
        {
            return 0;
        }
        var list = APIGame.viewModelManager.shopViewModel.GetMembershipList();
        if (Utils.IsEmpty(list))
        {
            return 0;
        }
        foreach (var item in list)
        {
            if (item.iapMembership.id == membership.subscription.iapId)
            {
                // The subscription stores a purchase id, so the tier comes from the shop item
                // whose iapMembership.id matches it.
                return item.iapMembership.membershipId;
            }
        }
        return 0;
    }

    /// <summary>
    /// Takes the largest membershipId in the shop list, starting from 0, so an empty list gives 0.
    /// </summary>
    private int GetMaxSubscriptionLevel()
    {
        int result = 0;
        var list = APIGame.viewModelManager.shopViewModel.GetMembershipList();
        foreach (var item in list)
        {
            if (item.iapMembership.membershipId > result)
            {
                result = item.iapMembership.membershipId;
            }
        }
        return result;
    }

    /// <summary>
    /// Uses the same expiry and matching rules as GetCurSubscriptionLevel, but returns the matched
    /// item's duration instead of its tier.
    /// </summary>
    public int GetSubscriptionDateLevel()
    {
        if (membership == null || membership.subscription.expireTime < TimeUtil.ServerMilliseconds)
        {
            return 0;
        }
        var list = APIGame.viewModelManager.shopViewModel.GetMembershipList();
        if (Utils.IsEmpty(list))
        {
            return 0;
        }
        foreach (var item in list)
        {
            if (item.iapMembership.id == membership.subscription.iapId)
            {
                return item.iapMembership.duration;
            }
        }
        return 0;
    }

    /// <summary>
    /// Stores the raw string and rebuilds the cached ActorStatus at once. A null or empty string
    /// gives a default ActorStatus instead of a parse.
    /// </summary>
    public void RefreshActorStatus(string _status)
    {
        status = _status;
        if (string.IsNullOrEmpty(status))
        {
            m_actorStatus = new ActorStatus();
        }
        else
        {
            m_actorStatus = ActorStatus.FromJson(status);
        }
    }

    public void Init()
    {
        // The key includes id, so id must be assigned before Init, and each actor keeps its own
        // list on the device.
        string json = UnityEngine.PlayerPrefs.GetString("prefs_key_new_mercenaries_" + id);
        if (string.IsNullOrEmpty(json))
        {
            newMercenaries = new List<int>();
        }
        else
        {
            try
            {
                // A null decode result also falls back to an empty list, so newMercenaries is
                // non-null after Init on every path.
                newMercenaries = JSON.Decode<List<int>>(json) ?? new List<int>();
            }
            catch (Exception e)
            {
                // When parsing fails, the stored data is dropped for an empty list. The failure
                // and the raw json are logged and sent as a game-flow event.
                newMercenaries = new List<int>();
                Log.Error("Can't parse new mercenaries data.", e.Message);
                APIGame.ddnaManager.SendGameFlow("GAMEFLOW_ACTOR_INIT_FAIL", json, string.Empty, string.Empty);
            }
        }
    }

    /// <summary>
    /// The callback runs only when the response passes CheckResponse, which also vets bad-name
    /// results and shows network errors as toasts. The local name is not changed here;
    /// UpdateAttributes changes it when key 8 arrives.
    /// </summary>
    public void Rename(string newName, Action callback)
    {
        GameService.ChangeName(newName, (response) =>
        {
            if (GameUtil.CheckResponse(response, checkBadNameResult: true, netErrorToast: true))
            {
                Utils.SafeInvoke(callback);
            }
        });
    }

    public ActorLevel actorLevel
    {
        get
        {
            return DataHelper.GetActorLevel(level);
        }
    }

    /// <summary>
    /// A missing currency gives a new zero-amount Money that is not stored, so changes to it are
    /// not kept in money.
    /// </summary>
    public Money GetMoney(int currencyId)
    {
        Money result;
        if (!money.TryGetValue(currencyId, out result))
        {
            result = new Money(DataHelper.GetCurrency(currencyId), 0);
        }
        return result;
    }

    public Country actorCountry
    {
        get
        {
            // An unknown or null country code falls back to the "US" entry.
            return DataHelper.GetCountry(country) ?? DataHelper.GetCountry("US");
        }
    }

    /// <summary>
    /// True when any owned mercenary id is still in newMercenaries. Ids flagged but not in
    /// mercenaries are ignored.
    /// </summary>
    public bool HasNewMercenary()
    {
        foreach (var pair in mercenaries)
        {
            if (newMercenaries.Contains(pair.Key))
            {
                return true;
            }
        }
        return false;
    }

    public bool CanUpgradeMercenary()
    {
        foreach (var pair in mercenaries)
        {
            if (pair.Value.CanUpgrade())
            {
                return true;
            }
        }
        return false;
    }

    public bool IsMaxLevel()
    {
        return level >= ConfigValue.GetMaxActorLevel();
    }

    /// <summary>
    /// Compares against the balance of cost's own currency id. A currency the actor has no entry
    /// for fails the check.
    /// </summary>
    public bool CheckMoney(Money cost)
    {
        Money money;
        money = this.money.TryGetValue(cost.currency.id, out money) ? money : null;
        return money != null && money.amount >= cost.amount;
    }

    /// <summary>
    /// Same check as CheckMoney, fixed to currency id 92. A missing entry returns false.
    /// </summary>
    public bool CheckCrystal(float amount)
    {
        Money crystal;
        crystal = this.money.TryGetValue(92, out crystal) ? crystal : null;
        var result = crystal != null && crystal.amount >= amount;
        return result;
    }

    /// <summary>
    /// Picks a first-purchase membership offer only when the balance of currency 92 is short of
    /// amount by at most 500. With balance 800 and amount 1000, CheckCrystal(1000) fails and
    /// CheckCrystal(500) passes. Without an active subscription, an accepted task 2002 gives LOW,
    /// otherwise an accepted task 2003 gives ADVANCE. With a subscription, ADVANCE is returned only
    /// at tier 1 with task 2003 still accepted. Every other path returns NONE.
    /// </summary>
    public MembershipParams CheckCrystalGetFormFirstBuyMembership(float amount)
    {
        if (!CheckCrystal(amount) && CheckCrystal(amount - 500f))
        {
            if (FirstBuyMonthlyCard() || FirstMemberShip())
            {
                if (!GameData.actor.CheckMembership())
                {
                    if (FirstBuyMonthlyCard())
                    {
                        return MembershipParams.LOW;
                    }
                    else if (FirstMemberShip())
                    {
                        return MembershipParams.ADVANCE;
                    }
                    else
                    {
                        return MembershipParams.NONE;
                    }
                }
                else
                {
                    if (GameData.actor.CheckLowMembership() && !GameData.actor.CheckAdvancedMembership() && FirstMemberShip())
                    {
                        return MembershipParams.ADVANCE;
                    }
                    else
                    {
                        return MembershipParams.NONE;
                    }
                }
            }
        }
        return MembershipParams.NONE;
    }

    /// <summary>
    /// Returns how much of currency 92 is still missing. With amount 300 and balance 120 the result
    /// is 180. A balance of 500 gives -200, so a result of zero or less means the balance is
    /// enough. With no entry the full amount is missing.
    /// </summary>
    public float CheckCrystalEnough(float amount)
    {
        Money crystal;
        crystal = this.money.TryGetValue(92, out crystal) ? crystal : null;
        if (crystal == null)
        {
            return amount;
        }
        return amount - crystal.amount;
    }

    public bool CheckFitness(int cost)
    {
        return fitness.value >= cost;
    }

    /// <summary>
    /// Same pattern as CheckCrystal, for currency id 91.
    /// </summary>
    public bool CheckGold(float amount)
    {
        Money gold;
        gold = this.money.TryGetValue(91, out gold) ? gold : null;
        return gold!=null && gold.amount >= amount;
    }

    /// <summary>
    /// Deducts locally and clamps at zero, so a cost of 8 against 5 leaves 0 rather than -3.
    /// </summary>
    public void ConsumeFitness(int value)
    {
        fitness.value = Math.Max(fitness.value - value, 0);
        Notify(FITNESS_CHANGED);
    }

    public bool InGuild()
    {
        // A guild record with id 0 counts as not being in a guild.
        return guild != null && guild.id != 0;
    }

    public bool CheckMonthlyCard()
    {
        if (monthlyCard != null)
        {
            if (monthlyCard.value > 0)
            {//有月卡
                return true;
            }
            else
            {//没有月卡
                return false;
            }
        }
        return false;
    }

    public bool CheckMembershipHasTrial()
    {
        return membership != null && membership.subscription.freeTrial;
    }

    /// <summary>
    /// These tier checks read the global GameData.actor and compare its current subscription tier.
    /// The plain check is true for any tier above 0. The others need exactly 1, 2 or 3, so an
    /// expired subscription fails them all.
    /// </summary>
    public bool CheckMembership()
    {
        if (GameData.actor.GetCurSubscriptionLevel() == 0)
        {
            return false;
        }
        return true;
    }

    public bool CheckLowMembership()
    {
        if (GameData.actor.GetCurSubscriptionLevel() == 1)
        {
            return true;
        }
        return false;
    }

    public bool CheckAdvancedMembership()
    {
        if (GameData.actor.GetCurSubscriptionLevel() == 2)
        {
            return true;
        }
        return false;
    }

    public bool CheckSuperAdvancedMembership()
    {
        if (GameData.actor.GetCurSubscriptionLevel() == 3)
        {
            return true;
        }
        return false;
    }

    public ActorMercenary GetActorMercenary(int mercenaryId)
    {
        ActorMercenary result = null;
        return mercenaries.TryGetValue(mercenaryId, out result) ? result : null;
    }

    /// <summary>
    /// Returns null when either the type or the serial is missing. The inner TryGetValue leaves
    /// result null on a miss.
    /// </summary>
    public ActorChapter GetActorChapter(int chapterType, int chapterSN)
    {
        Dictionary<int, ActorChapter> actorChapterOfType;
        if (chapters.TryGetValue(chapterType, out actorChapterOfType))
        {
            ActorChapter result;
            actorChapterOfType.TryGetValue(chapterSN, out result);
            return result;
        }
        return null;
    }

    /// <summary>
    /// Resolves the site's chapter from static data, then finds the actor's record for that
    /// chapter, then the site inside it by the site's serial. Null comes back if any step misses.
    /// </summary>
    public ActorSite GetActorSite(int siteId)
    {
        var site = DataHelper.GetSite(siteId);
        if (site != null)
        {
            var chapter = site.GetBelongChapter();
            var actorChapter = GetActorChapter(chapter.type, chapter.sn);
            ActorSite result = null;
            return actorChapter != null && actorChapter.sites.TryGetValue(site.sn, out result) ? result : null;
        }
        return null;
    }

    /// <summary>
    /// Returns -1 when the chapter id is unknown or the actor has no record of it. Otherwise it
    /// returns the stored status.
    /// </summary>
    public int GetActorChapterStatus(int chapterId)
    {
        ActorChapter actorChapter = null;
        var chapter = DataHelper.GetChapter(chapterId);
        if (chapter != null)
        {
            actorChapter = GetActorChapter(chapter.type, chapter.sn);
        }
        return actorChapter == null ? -1 : actorChapter.status;
    }

    public int GetActorSiteStatus(int siteId)
    {
        var actorSite = GetActorSite(siteId);
        return actorSite == null ? GameConstant.SITE_STATUS_NOT_OPEN : actorSite.status;
    }

    /// <summary>
    /// Tasks the actor has no record of report TASK_STATUS_NONE. GetActorTask logs an error first
    /// when the id is unknown in static data.
    /// </summary>
    public int GetActorTaskStatus(int taskId)
    {
        var actorTask = GetActorTask(taskId);
        return actorTask != null ? actorTask.status : GameConstant.TASK_STATUS_NONE;
    }

    /// <summary>
    /// Reads the flat status map of the global actor. It logs and returns -1 both for an unknown
    /// task id and for a task with no status entry.
    /// </summary>
    public int GetActorTaskStatusFromAll(int taskId)
    {
        var task = DataHelper.GetTask(taskId);
        if (task == null)
        {
            Log.Error("Task not found:", taskId);
            return -1;
        }
        if (GameData.actor.allTaskStatus.ContainsKey(task.id))
        {
            return GameData.actor.allTaskStatus[task.id].value;
        }
        else
        {
            Log.Error("Task not found to allTaskStatus: ", task.id);
            return -1;
        }
    }

    /// <summary>
    /// Looks up the static task to learn its type, then searches only that type's bucket in the
    /// global actor's tasks.
    /// </summary>
    public ActorTask GetActorTask(int taskId)
    {
        var task = DataHelper.GetTask(taskId);
        if (task == null)
        {
            Log.Error("Task not found:", taskId);
            return null;
        }
        IntJsonMap<ActorTask> actorTaskOfType;
        ActorTask result;
        if (GameData.actor.tasks.TryGetValue(task.type, out actorTaskOfType) && !Utils.IsEmpty(actorTaskOfType) && actorTaskOfType.TryGetValue(taskId, out result))
        {
            return result;
        }
        return null;
    }

    public void UpdateDailyValue(ActorDailyValue dailyValue)
    {
        this.dailyValue = dailyValue;
    }

    /// <summary>
    /// Each key selects one field. Key 1 sets exp, 2 sets level, 6 sets face, 7 sets title, 8 sets
    /// name, 9 sets topupPoints, 10 sets country and 11 sets the lottery token. Keys 4 and 20, like
    /// any other key, are ignored. Values are converted with Utils.CheckInt or cast to string.
    /// ACTOR_CHANGED fires once after the loop even when no key matched.
    /// </summary>
    public void UpdateAttributes(Dictionary<int, object> attributes)
    {
        foreach (var pair in attributes)
        {
            Log.Debug("UpdateAttributes:", pair.Key, pair.Value);
            switch (pair.Key)
            {
                case 1:
                    exp = Utils.CheckInt(pair.Value);
                    Notify(EXP_CHANGED);
                    break;
                case 2:
                    // Work runs only when the level actually differs, so repeating the same level
                    // raises no LEVEL_CHANGED or ACTOR_LEVEL_UP.
                    var lastLevel = Utils.CheckInt(pair.Value);
                    if (level != lastLevel)
                    {
                        level = lastLevel;
                        // The reference to the previous function-status collection is taken before
                        // the refresh. Pairs present afterwards but not in it are then sent with
                        // LEVEL_CHANGED as the keys of newly active functions.
                        var oldFunctions = GameData.functionActiveStatus;
                        GameUtil.RefreshFunctionActiveStatus();
                        var changedKVs = GameData.functionActiveStatus.Except(oldFunctions);
                        var newFunctions = changedKVs.Map((dictItem) => dictItem.Key);
                        Log.Debug("newFunctions:", JSON.Encode(changedKVs));
                        Notify(LEVEL_CHANGED, newFunctions);
                        Trigger.Fire("ACTOR_LEVEL_UP");
                        APIGame.sdk.SetExtData("2");
                        // Reward lookup uses the global actor's actorLevel, which by this point
                        // carries the new level. The money event gets the first award with target
                        // type 4 and target id 91, which may be null if none matches.
                        List<Award> awards = DataHelper.GetAwards(GameData.actor.actorLevel.awardCode);
                        if (!Utils.IsEmpty(awards))
                        {
                            Award award = awards.Find(entry => (entry.targetType == 4 && entry.targetId == 91));
                            GameUtil.SendMoneyAcquiredEvent(award, "acquire_from_levelup");
                        }
                    }
                    break;
                case 4:
                    break;
                case 6:
                    face = DataHelper.GetFace(Utils.CheckInt(pair.Value));
                    Notify(FACE_CHANGE);
                    break;
                case 7:
                    title = DataHelper.GetTitle(Utils.CheckInt(pair.Value));
                    break;
                case 8:
                    // A non-string value becomes a null name. Receiving a name also clears the
                    // noname and freeNameChange flags.
                    name = pair.Value as string;
                    noname = false;
                    freeNameChange = false;
                    Notify(NAME_CHANGED);
                    break;
                case 10:
                    country = pair.Value as string;
                    break;
                case 9:
                    topupPoints = Utils.CheckInt(pair.Value);
                    Notify(TOPUP_PONITS_CHANGED);
                    break;
                case 20:
                    break;
                case 11:
                    actorValue.lotteryToken = Utils.CheckInt(pair.Value);
                    Notify(LOTTERY_TICKET_CHANGE);
                    break;
                default:
                    break;
            }
        }
        Notify(ACTOR_CHANGED);
    }

    /// <summary>
    /// Existing Money objects are updated in place, so anything holding that reference sees the new
    /// amount. MONEY_CHANGED fires for every call, including once per entry from UpdateMoneies.
    /// </summary>
    public void UpdateMoney(int currency, long amount)
    {
        if (money.ContainsKey(currency))
        {
            money[currency].amount = amount;
        }
        else
        {
            money[currency] = new Money(DataHelper.GetCurrency(currency), amount);
        }
        Notify(MONEY_CHANGED);
    }

    public void UpdateMoneies(Dictionary<int, long> moneies)
    {
        if (Utils.IsEmpty(moneies))
        {
            return;
        }
        foreach (var kvPair in moneies)
        {
            UpdateMoney(kvPair.Key, kvPair.Value);
        }
    }

    /// <summary>
    /// Only the time attribute with code "FITNESS" is applied. Others are ignored. The event is
    /// raised on the global actor with the new value.
    /// </summary>
    public void UpdateTimeAttribute(ActorTimeAttribute timeAttribute)
    {
        if (timeAttribute.code == "FITNESS")
        {
            fitness = timeAttribute;
            GameData.actor.Notify(FITNESS_CHANGED, fitness.value);
        }
    }

    public void UpdateTimeAttributes(ICollection<ActorTimeAttribute> timeAttributes)
    {
        if (timeAttributes == null || timeAttributes.Count == 0)
        {
            return;
        }
        foreach (var attribute in timeAttributes)
        {
            UpdateTimeAttribute(attribute);
        }
    }

    /// <summary>
    /// An existing chapter record is merged. Status, daily count and chest fields are replaced, and
    /// sites in the update overwrite or add by key. Sites missing from the update are kept. An
    /// unknown chapter is stored as given, with its type bucket created first.
    /// </summary>
    public void UpdateChapter(ActorChapter actorChapter)
    {
        var chapterVO = GetActorChapter(actorChapter.chapter.type, actorChapter.chapter.sn);
        if (chapterVO != null)
        {
            // Update old data.
            chapterVO.status = actorChapter.status;
            chapterVO.dailyCount = actorChapter.dailyCount;
            chapterVO.campaignChests = actorChapter.campaignChests;
            chapterVO.rewardedCampaignSn = actorChapter.rewardedCampaignSn;
            foreach (var sitePair in actorChapter.sites)
            {
                chapterVO.sites[sitePair.Key] = sitePair.Value;
            }
        }
        else
        {
            // Adding new data.
            if (!chapters.ContainsKey(actorChapter.chapter.type))
            {
                chapters[actorChapter.chapter.type] = new Dictionary<int, ActorChapter>();
            }
            chapters[actorChapter.chapter.type][actorChapter.chapter.sn] = actorChapter;
        }
        Notify(CHAPTER_CHANGED);
        // Status 1 fires the completion trigger on both the merge and the insert path, so
        // resending an already completed chapter fires it again.
        if (actorChapter.status == 1)
        {
            Trigger.Fire("COMBAT_CHAPTER_COMPLETE");
        }
    }

    public void UpdateChapters(List<ActorChapter> actorChapters)
    {
        if (Utils.IsEmpty(actorChapters))
        {
            return;
        }
        foreach (var actorChapter in actorChapters)
        {
            UpdateChapter(actorChapter);
        }
    }

    /// <summary>
    /// Ids not owned before are flagged new before the entry is stored. Once stored they are never
    /// flagged again. The flag list is saved to PlayerPrefs once after the loop, while
    /// MERCENARY_CHANGED fires per mercenary.
    /// </summary>
    public void UpdateMercenaries(Dictionary<int, ActorMercenary> ams)
    {
        if (Utils.IsEmpty(ams))
        {
            return;
        }
        foreach (var entry in ams)
        {
            if (!mercenaries.ContainsKey(entry.Key))
            {
                newMercenaries.Add(entry.Key);
            }
            mercenaries[entry.Key] = entry.Value;
            Notify(MERCENARY_CHANGED, entry.Key);
        }
        UnityEngine.PlayerPrefs.SetString("prefs_key_new_mercenaries_" + id, JSON.Encode(newMercenaries));
        UnityEngine.PlayerPrefs.Save();
    }

    /// <summary>
    /// Brings both task views in step. allTaskStatus gets a new bean holding accept time and
    /// status, or only a new status for a known id. The typed tasks map always stores the latest
    /// ActorTask. TASK_STATUS_CHANGE fires once after the loop, even for an empty list.
    /// </summary>
    public void UpdateTasks(List<ActorTask> list)
    {
        foreach (var actorTask in list)
        {
            int taskId = actorTask.task.id;
            if (allTaskStatus != null)
            {
                if (!allTaskStatus.ContainsKey(taskId))
                {
                    TimeValueBean bean = new TimeValueBean();
                    bean.id = taskId;
                    bean.time = actorTask.acceptTime;
                    bean.value = actorTask.status;
                    allTaskStatus.Add(taskId, bean);
                }
                else
                {
                    allTaskStatus[taskId].value = actorTask.status;
                }
            }
            if (tasks == null)
            {
                tasks = new IntJsonMap<IntJsonMap<ActorTask>>();
            }
            int taskType = actorTask.task.task.type;
            if (!tasks.ContainsKey(taskType))
            {
                tasks[taskType] = new IntJsonMap<ActorTask>();
            }
            // A notification is shown only when a task already held locally moves from not
            // completed to completed. A task first seen as completed, or one that was already
            // completed, shows nothing.
            if (tasks[taskType].ContainsKey(taskId) && tasks[taskType][taskId].status != GameConstant.TASK_STATUS_COMPLETED && actorTask.status == GameConstant.TASK_STATUS_COMPLETED)
            {
                // Ladder-score tasks and daily tasks with ids 3001 to 3020 or 3099 complete
                // without a popup.
                bool silent = taskType == GameConstant.TASK_TYPE_LADDER_SCORE
                    || (taskType == GameConstant.TASK_TYPE_DAILY && ((taskId >= 3001 && taskId <= 3020) || taskId == 3099));
                if (!silent)
                {
                    var notificationData = new GameNotification.GameNotificationData("task_icon", actorTask.task.task.description, "task");
                    SuperFunction.Instance.DispatchEvent(GameNotification.eventGo, "eventName", notificationData);
                }
            }
            tasks[taskType][taskId] = actorTask;
        }
        Notify(TASK_STATUS_CHANGE);
    }

    /// <summary>
    /// Meant to be called on each countdown tick; it currently only checks subscription expiry.
    /// </summary>
    public void CountdownHandler()
    {
        SubscriptionExpireHandler();
    }

    void SubscriptionExpireHandler()
    {
        // Proceeds only for a membership whose expiry is not after server time and that has not
        // been synced. Setting isSynced before the request keeps later ticks from sending another
        // request while one is pending.
        if (membership == null || membership.subscription.expireTime > TimeUtil.ServerMilliseconds || membership.isSynced)
        {
            return;
        }
        membership.isSynced = true;
        var platform = UnityUtils.GetPlatformName();
        // Renewal is checked with the server unless the payment channel is neither GOOGLE nor
        // APPLE and the platform is neither android nor ios. In that case observers are just told
        // the membership changed.
        if (GameConfig.Channel.payment != GameConfig.Payment.GOOGLE && GameConfig.Channel.payment != GameConfig.Payment.APPLE && platform != "android" && platform != "ios")
        {
            Log.Debug("SubscriptionExpireHandler: current payment method not supported renewal subscription.");
            Notify(MEMBERSHIP_CHANGED);
            return;
        }
        GameService.CheckActorMembership(response =>
        {
            if (GameUtil.CheckResponse(response, false, true))
            {
                var result = response.message as Result<ActorMembership>;
                // The server's membership replaces the local one and is marked synced, so it is
                // not checked again on the next tick. A failed response leaves the old object
                // marked synced, and no retry happens for it.
                membership = result.result;
                membership.isSynced = true;
                Notify(MEMBERSHIP_CHANGED);
            }
        });
    }

    /// <summary>
    /// Drops the first matching id, then saves the list under the same PlayerPrefs key as Init. The
    /// event fires even when the id was not flagged.
    /// </summary>
    public void RemoveNewMercenaryRecord(int mercenaryId)
    {
        newMercenaries.Remove(mercenaryId);
        UnityEngine.PlayerPrefs.SetString("prefs_key_new_mercenaries_" + id, JSON.Encode(newMercenaries));
        UnityEngine.PlayerPrefs.Save();
        Notify(MERCENARY_NEW_FLAG_CHANGED, mercenaryId);
    }

    /// <summary>
    /// A null change set is ignored. Attributes are applied only from the map stored under key 0.
    /// Each updater below ignores its own empty or null part, except the two chest records, which
    /// are checked here.
    /// </summary>
    public void UpdateWithChanges(ActorChanges changes)
    {
        if (changes == null)
        {
            return;
        }
        if (!Utils.IsEmpty(changes.attributes) && changes.attributes.ContainsKey(0))
        {
            UpdateAttributes(changes.attributes[0]);
        }
        UpdateMoneies(changes.money);
        if (!Utils.IsEmpty(changes.timeAttributes))
        {
            UpdateTimeAttributes(changes.timeAttributes.Values);
        }
        UpdateChapters(changes.chapters);
        UpdateMercenaries(changes.mercenaries);
        UpdateGuild(changes.guildRecord);
        if (changes.statefulChest != null)
        {
            UpdateStatefulChest(changes.statefulChest);
        }
        if (changes.dailyLuckyChestRecord != null)
        {
            UpdateDailyLuckyChestRecord(changes.dailyLuckyChestRecord);
        }
    }
    public ActorStatefulChestVO statefulChest { get; set; }

    public void UpdateStatefulChest(ActorStatefulChestVO _statefulChest)
    {
        statefulChest = _statefulChest;
    }
    public ActorDailyLuckyChestRecordVO dailyLuckyChestRecord { get; set; }
    public void UpdateDailyLuckyChestRecord(ActorDailyLuckyChestRecordVO _dailyLuckyChestRecord)
    {
        dailyLuckyChestRecord = _dailyLuckyChestRecord;
    }

    public ActorTimeAttribute membershipTime { get; set; }
    public void UpdateGuild(ActorGuildRecord record)
    {
        if (record != null)
        {
            guildPoints = record.points;
        }
    }
    /// <summary>
    /// Replaces the pending title list. For each title, it adds a once-only NEW_TITLE_CLOSE
    /// listener that ends the current queued action and queues a callback that asks
    /// PlayerInfoModule to show that title. Closing one title popup therefore lets the next queued
    /// one run.
    /// </summary>
    public void UpdateNewTitle(List<int> titles)
    {
        if (newTitles == null) { newTitles = new List<int>(); }
        newTitles.Clear();
        foreach (int title in titles)
        {
            newTitles.Add(title);
            SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject, NEW_TITLE_CLOSE, (index) =>
            {
                QueueAction.Instance.Over();
            });
            System.Action buttonCallback = () =>
            {
                APIGame.moduleManager.DispaterEventToModule("PlayerInfoModule", "ChooseTitleGetNew_show", title);
            };
            QueueAction.Instance.Add(buttonCallback);
        }
    }

    /// <summary>
    /// Comparison for sorting: usable cards first, then higher rarity, then higher level, with ties
    /// broken by ascending id. For example, two usable cards of equal rarity and levels 5 and 3
    /// sort the level-5 card first.
    /// </summary>
    public int SortHeroesData(HeroCardVO vo1, HeroCardVO vo2)
    {
        if (vo2.canUse.CompareTo(vo1.canUse) != 0)
            return vo2.canUse.CompareTo(vo1.canUse);
        else
        {
            if (vo2.rarity.CompareTo(vo1.rarity) != 0)
                return vo2.rarity.CompareTo(vo1.rarity);
            else
            {
                if (vo2.level.CompareTo(vo1.level) != 0)
                    return vo2.level.CompareTo(vo1.level);
                else
                    return vo1.id.CompareTo(vo2.id);
            }

        }

    }
    /// <summary>
    /// 是否首次购买月卡
    /// </summary>
    /// <returns></returns>
    public bool FirstBuyMonthlyCard()
    {
        // True only when the special-type task 2002 exists and is in the accepted state. A missing
        // tasks map, a missing special bucket or a missing task all give false.
        if (tasks == null) { return false; }
        IntJsonMap<ActorTask> actorTaskOfType;
        tasks.TryGetValue(GameConstant.TASK_TYPE_SPECIAL, out actorTaskOfType);
        if (actorTaskOfType == null) { return false; }
        ActorTask result;
        actorTaskOfType.TryGetValue(2002, out result);
        return result!=null &&result.status == GameConstant.TASK_STATUS_ACCEPT ? true : false;
    }

    /// <summary>
    /// Returns the same task 2002 record that FirstBuyMonthlyCard tests, whatever its status, or
    /// null when it is absent.
    /// </summary>
    public ActorTask FirstBuyMonthlyCardTask()
    {
        if (tasks == null) { return null; }
        IntJsonMap<ActorTask> actorTaskOfType;
        tasks.TryGetValue(GameConstant.TASK_TYPE_SPECIAL, out actorTaskOfType);
        if (actorTaskOfType == null) { return null; }
        ActorTask result;
        actorTaskOfType.TryGetValue(2002, out result);
        return result;
    }

    /// <summary>
    /// Same rule as FirstBuyMonthlyCard, applied to special task 2004.
    /// </summary>
    public bool FirstSuperMemberShip()
    {
        if (tasks == null) { return false; }
        IntJsonMap<ActorTask> actorTaskOfType;
        tasks.TryGetValue(GameConstant.TASK_TYPE_SPECIAL, out actorTaskOfType);
        if (actorTaskOfType == null) { return false; }
        ActorTask result;
        actorTaskOfType.TryGetValue(2004, out result);
        return result!=null && result.status == GameConstant.TASK_STATUS_ACCEPT ? true : false;
    }

    /// <summary>
    /// Same rule for special task 2003. CheckCrystalGetFormFirstBuyMembership uses it to choose the
    /// ADVANCE offer.
    /// </summary>
    public bool FirstMemberShip()
    {
        if (tasks == null) { return false; }
        IntJsonMap<ActorTask> actorTaskOfType;
        tasks.TryGetValue(GameConstant.TASK_TYPE_SPECIAL, out actorTaskOfType);
        if (actorTaskOfType == null) { return false; }
        ActorTask result;
        actorTaskOfType.TryGetValue(2003, out result);
        return result!=null && result.status == GameConstant.TASK_STATUS_ACCEPT ? true : false;
    }
    /// <summary>
    /// Returns the special task 2003 record regardless of status, or null when the map, its bucket
    /// or the task is missing.
    /// </summary>
    public ActorTask FirstMemberShipTask()
    {
        if (tasks == null) { return null; }
        IntJsonMap<ActorTask> actorTaskOfType;
        tasks.TryGetValue(GameConstant.TASK_TYPE_SPECIAL, out actorTaskOfType);
        if (actorTaskOfType == null) { return null; }
        ActorTask result;
        actorTaskOfType.TryGetValue(2003, out result);
        return result;

    }
}
