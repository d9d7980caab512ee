/*
 * Sends game analytics to the Facebook SDK, either as app events or as purchase events. The public
 * Log methods build a parameter dictionary and pass it to LogEvent or LogPurchasedEventImpl. Those
 * two return early unless both channel flags are on; otherwise they stamp the shared actor and
 * device ids and hand the event to AddEvent. AddEvent sends the event at once when the SDK is
 * initialized. Otherwise it queues the event in the static _holdEvents list and starts SDK
 * initialization, whose callback flushes the queue.
 */
using System;
using System.Collections.Generic;

public static class FBAnalytics
{
    private static readonly string Event_ActivatedApp = "fb_mobile_activate_app";

    private static readonly string Event_AchievedLevel = "fb_mobile_level_achieved";

    private static readonly string Event_CompletedRegistration = "fb_mobile_complete_registration";

    private static readonly string Event_CompletedTutorial = "fb_mobile_tutorial_completion";

    private static readonly string Event_UnlockedAchievement = "fb_mobile_achievement_unlocked";

    private static readonly string Event_InitiatedCheckout = "fb_mobile_initiated_checkout";

    private static readonly string Event_SpentCredits = "fb_mobile_spent_credits";

    private static readonly string EventParamName_RegistrationMethod = "fb_registration_method";

    private static readonly string EventParamName_Success = "fb_success";

    private static readonly string EventParamName_Currency = "fb_currency";

    private static readonly string EventParamName_ContentID = "fb_content_id";

    private static readonly string EventParamName_ContentType = "fb_content_type";

    private static readonly string EventParamName_Description = "fb_description";

    public const int CONTENT_TYPE_GOLD = 1;

    public const int CONTENT_TYPE_CRYSTAL = 2;

    // 共用属性
    private const string EventParamName_UDID = "UDID";
    private const string EventParamName_ADID = "ADID";
    private const string EventParamName_GAID = "GAID";
    private const string EventParamName_ACTOR_ID = "actorId";

    // PVP的参数
    private const string EventParamName_PVP_GAME_ID = "gameId";
    private const string EventParamName_PVP_ISROBORT = "isAI";
    private const string EventParamName_PVP_START_SCORE = "startScore";
    private const string EventParamName_PVP_END_SCORE = "endScore";
    private const string EventParamName_PVP_START_SCORE_DIFF = "startScoreDiff";
    private const string EventParamName_PVP_END_LEVEL_DIFF = "endLevel";

    // 玩家注册登陆参数
    private const string EventParamName_USERNAME = "name";
    private const string EventParamName_EMAIL = "email";
    private const string EventParamName_LOCAL = "userLocal";
    private const string EventParamName_SERV = "serverId";
    private const string EventParamName_COUNTRY = "country";
    private const string EventParamName_PLATFORM = "platform";

    // 玩家购买商品参数

    private const string EventParamName_ProductName = "productName";
    private const string EventParamName_SPENT_TYPE = "spentType";

    // 钻石/金币获得来源
    private const string EventParamName_ACQUIRE_SOURCE = "source";

    // 玩家打完主线副本关卡参数

    private const string EventParamName_MISSION_STAR_NUM = "starNums";

    /// <summary>
    /// Ordinary app event; valueToSum is optional and stays null for events that carry no numeric
    /// value.
    /// </summary>
    private class FBEvent : EventBase
    {
        public string eventName { get; set; }

        public float? valueToSum { get; set; }
    }

    /// <summary>
    /// Purchase event, delivered through the SDK's purchase call instead of the app-event call.
    /// </summary>
    private class FBPurchaseEvent : EventBase
    {
        public string currency { get; set; }

        public float amount { get; set; }
    }

    /// <summary>
    /// Common base that lets both event kinds share the queue and the single sender delegate.
    /// </summary>
    private class EventBase
    {
        /// <summary>
        /// 数据存放格式 {key, value}
        /// </summary>
        public Dictionary<string, object> parameters { get; set; }
    }

    /// <summary>
    /// Events waiting for SDK initialization; the list is created on first need and emptied by the
    /// init callback that flushes it.
    /// </summary>
    private static List<EventBase> _holdEvents;

    /// <summary>
    /// Sender delegate, built once on the first AddEvent and reused by both the direct path and the
    /// queued flush.
    /// </summary>
    private static Action<EventBase> bta;
    private static void AddEvent(EventBase evt)
    {
        if (bta == null)
        {
            bta = (fbEvent =>
            {
                // FBEvent and FBPurchaseEvent each derive only from EventBase, so these two checks
                // never overlap; any other EventBase instance matches neither branch and is not
                // sent.
                if (fbEvent is FBEvent)
                {
                    var fb_event = fbEvent as FBEvent;
                    Log.Debug("Send FBAnalytics evnet:", fb_event.eventName);
                    Facebook.Unity.FB.LogAppEvent(fb_event.eventName, fb_event.valueToSum, fb_event.parameters);
                }
                else if (fbEvent is FBPurchaseEvent)
                {
                    var fb_event = fbEvent as FBPurchaseEvent;
                    Log.Debug("Send FBAnalytics purchase evnet:", fb_event.amount, fb_event.currency);
                    Facebook.Unity.FB.LogPurchase(fb_event.amount, fb_event.currency, fb_event.parameters);
                }
            });
        }

        var logEvent = bta;
        // Each event that arrives before initialization calls FB.Init again with its own callback.
        // All callbacks share the same list, so the one that flushes sends every held event and
        // clears it, and a callback that later finds Count 0 returns without sending.
        if (!Facebook.Unity.FB.IsInitialized)
        {
            _holdEvents = _holdEvents ?? new List<EventBase>();
            _holdEvents.Add(evt);

            Facebook.Unity.FB.Init(() =>
            {
                if (_holdEvents.Count == 0) return;

                _holdEvents.ForEach(logEvent);
                _holdEvents.Clear();
            });
        }
        else
        {
            logEvent(evt);
        }
    }

    /// <summary>
    /// Both channel switches must be true, otherwise nothing is built or queued.
    /// </summary>
    private static void LogEvent(string eventName, float? valueToSum = null, Dictionary<string, object> eventParams = null)
    {
        if (!GameConfig.Channel.isRecordEvent) return;
        if (!GameConfig.Channel.isFacebookAnalytics) return;

        // The caller's dictionary is written into directly, and the four shared keys overwrite any
        // values the caller set under the same names.
        eventParams = eventParams ?? new Dictionary<string, object>();
        eventParams[EventParamName_ACTOR_ID] = GameData.actorId;
        eventParams[EventParamName_ADID] = GameUtil.GetADID();
        eventParams[EventParamName_UDID] = GameUtil.GetUDID();
        eventParams[EventParamName_GAID] = GameUtil.GetGAID();
        AddEvent(new FBEvent
        {
            eventName = eventName,
            valueToSum = valueToSum,
            parameters = eventParams
        });
    }

    /// <summary>
    /// Same gating and shared ids as LogEvent, but the event carries amount and currency and goes
    /// out through the purchase call.
    /// </summary>
    private static void LogPurchasedEventImpl(string currency, float amount, Dictionary<string, object> eventParams)
    {
        if (!GameConfig.Channel.isRecordEvent) return;
        if (!GameConfig.Channel.isFacebookAnalytics) return;

        eventParams = eventParams ?? new Dictionary<string, object>();
        eventParams[EventParamName_ACTOR_ID] = GameData.actorId;
        eventParams[EventParamName_ADID] = GameUtil.GetADID();
        eventParams[EventParamName_UDID] = GameUtil.GetUDID();
        eventParams[EventParamName_GAID] = GameUtil.GetGAID();

        AddEvent(new FBPurchaseEvent
        {
            currency = currency,
            amount = amount,
            parameters = eventParams,
        });
    }

    public static void LogActivatedAppEvent()
    {
        LogEvent(Event_ActivatedApp);
    }

    public static void LogCommonEvent(string eventName)
    {
        LogEvent(eventName);
    }

    public static void LogCompletedRegistrationEvent(string registrationMethod)
    {
        var eventParam = new Dictionary<string, object>();
        eventParam[EventParamName_RegistrationMethod] = registrationMethod;
        // No valueToSum is given, so the registration method travels only as a parameter.
        LogEvent(Event_CompletedRegistration, null, eventParam);
    }

    public static void LogAchievedLevelEvent()
    {
        var eventParam = new Dictionary<string, object>();
        eventParam[EventParamName_USERNAME] = GameData.actor.name;
        eventParam[EventParamName_SERV] = GameData.currentServer.id;
        eventParam[EventParamName_LOCAL] = APIGame.languageManager.language;
        // A missing geo country is sent as an empty string rather than null.
        eventParam[EventParamName_COUNTRY] = GameData.initialBean.geoCountry ?? string.Empty;
        eventParam[EventParamName_PLATFORM] = UnityEngine.Application.platform.ToString();
        // The actor's level is sent as valueToSum, so reaching level 12 logs 12 alongside name,
        // server, language and platform.
        LogEvent(Event_AchievedLevel, GameData.actor.level, eventParam);
    }

    public static void LogCompletedTutorialEvent(int stepId, bool success)
    {
        var eventParam = new Dictionary<string, object>();
        eventParam[EventParamName_ContentID] = stepId;
        // Success is sent as the number 1 or 0.
        eventParam[EventParamName_Success] = success ? 1 : 0;
        LogEvent(Event_CompletedTutorial, null, eventParam);
    }

    public static void LogMisssionEvent(float levelId, int starNum)
    {
        var eventParam = new Dictionary<string, object>();
        eventParam[EventParamName_MISSION_STAR_NUM] = starNum;
        // Uses its own event name, with the level id as valueToSum and the star count as a
        // parameter.
        LogEvent("fb_mission_complete", levelId, eventParam);
    }

    public static void LogFinishSiteEvent(string eventName)
    {
        LogEvent(eventName);
    }

    /// <summary>
    /// Reports a PVP result under the achievement-unlocked event. ladderGrade becomes valueToSum,
    /// and the scores, game id, level difference and AI flag (1 or 0) become parameters.
    /// </summary>
    public static void LogUnlockedAchievementEvent(int ladderGrade, int startScore, bool isRobot, int endScore, int gameId, int startScoreDiff, int endLevelDiff)
    {
        var eventParam = new Dictionary<string, object>();
        eventParam[EventParamName_PVP_START_SCORE] = startScore;
        eventParam[EventParamName_PVP_ISROBORT] = isRobot ? 1 : 0;
        eventParam[EventParamName_PVP_END_SCORE] = endScore;
        eventParam[EventParamName_PVP_GAME_ID] = gameId;
        eventParam[EventParamName_PVP_START_SCORE_DIFF] = startScoreDiff;
        eventParam[EventParamName_PVP_END_LEVEL_DIFF] = endLevelDiff;
        LogEvent(Event_UnlockedAchievement, ladderGrade, eventParam);
    }

    public static void LogInitiatedCheckoutEvent(int iapId, string itemName, int itemNums, string currency, float price)
    {
        // Chinese currency codes are matched case-insensitively. A call with "cny" and price 30 is
        // sent as currency "USD" with the price returned by CNY2USD, and the currency parameter
        // also reads "USD".
        if (currency.ToUpper() == "RMB" || currency.ToUpper() == "CNY")
        {
            price = price.CNY2USD();
            currency = "USD";
        }
        var eventParam = new Dictionary<string, object>();
        eventParam[EventParamName_ContentType] = "IAP";
        eventParam[EventParamName_ContentID] = iapId.ToString();
        eventParam[EventParamName_ProductName] = itemName;
        eventParam[EventParamName_Currency] = currency;
        // The possibly converted price rides as valueToSum of the checkout event.
        LogEvent(Event_InitiatedCheckout, price, eventParam);
    }

    /// <summary>
    /// Same currency conversion and parameters as the checkout event, but delivered as a purchase
    /// whose amount is the converted price.
    /// </summary>
    public static void LogPurchasedEvent(int iapId, string itemName, int itemNums, string currency, float price)
    {
        if (currency.ToUpper() == "RMB" || currency.ToUpper() == "CNY")
        {
            currency = "USD";
            price = price.CNY2USD();
        }
        var eventParam = new Dictionary<string, object>();
        eventParam[EventParamName_ContentType] = "IAP";
        eventParam[EventParamName_ContentID] = iapId.ToString();
        eventParam[EventParamName_ProductName] = itemName;
        eventParam[EventParamName_Currency] = currency;
        LogPurchasedEventImpl(currency, price, eventParam);
    }

    public static void LogSpentCreditsEvent(int contentType, string productId, string productName, int totalNums)
    {
        var eventParam = new Dictionary<string, object>();
        // Content type is sent as text, so CONTENT_TYPE_GOLD goes out as "1"; totalNums becomes
        // valueToSum.
        eventParam[EventParamName_ContentType] = contentType.ToString();
        // A null product id or name is replaced with an empty string.
        eventParam[EventParamName_ContentID] = productId ?? string.Empty;
        eventParam[EventParamName_ProductName] = productName ?? string.Empty;
        LogEvent(Event_SpentCredits, totalNums, eventParam);
    }

    public static void LogAcquireMoneyEvent(int contentType, string source, string descripton, int totalNums)
    {
        var eventParam = new Dictionary<string, object>();
        eventParam[EventParamName_ContentType] = contentType.ToString();
        eventParam[EventParamName_ACQUIRE_SOURCE] = source;
        eventParam[EventParamName_Description] = descripton;
        // Mirrors the spent-credits layout under a separate event name, adding the acquisition
        // source and description.
        LogEvent("fb_acquire_money", totalNums, eventParam);
    }
}
