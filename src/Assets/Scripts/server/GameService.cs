/*
 * Turns each server command into an HTTP form POST and turns the raw reply into a ServiceResponse
 * for the caller's handler. A member builds its form with CreateForm, which adds cmd, the
 * name/value pairs as ToFormValue strings and, for the game server, the session's actorId and
 * token. Send then posts the form with a timeout and passes the reply through one of two
 * converters. CreateResponse<T> decodes the whole body as T, and CreateResponseResult<T> unpacks
 * the result/changes/messages envelope. Both converters go through CheckReply first, which turns
 * failed transfers and error objects into failed responses. Network errors are kept in a weak
 * table keyed by their response, so Retry can resend the same form while that response object is
 * still alive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using FullSerializer;

/// <summary>
/// The game's server calls: each member is a form POST with its "cmd" (the member name in lowerCamel), one field
/// per argument, and the session's actorId and token; the answer is handed over as a ServiceResponse.
/// </summary>
public static partial class GameService
{
    /// <summary>
    /// The timeout handed to httpManager.POST by Post, PostResult, PostUser and CheckAnnounce.
    /// </summary>
    private const int TIME_OUT = 15;
    /// <summary>
    /// Used only by PostPoll, which serves the two auto-chess poll commands, so they get a longer
    /// wait than TIME_OUT.
    /// </summary>
    private const int POLL_TIME_OUT = 90;

    // Requests that failed on the network, kept with the means to send them again (GameUtil.CheckResponse retries).
    private static readonly ConditionalWeakTable<ServiceResponse, Action> _retries = new ConditionalWeakTable<ServiceResponse, Action>();

    /// <summary>
    /// Read from GameConfig.Channel on every access, so a channel change applies to the next
    /// request.
    /// </summary>
    public static string MAIN_SERVER_URL
    {
        get { return GameConfig.Channel.mainServer; }
    }

    /// <summary>
    /// Reads the same Channel field as MAIN_SERVER_URL.
    /// </summary>
    public static string MAIN_SERVER_URL_OLD
    {
        get { return GameConfig.Channel.mainServer; }
    }

    /// <summary>
    /// Target of PostUser, which sends no game session fields.
    /// </summary>
    public static string USER_SERVER_URL
    {
        get { return GameConfig.Channel.userServer; }
    }

    /// <summary>
    /// Used only by CheckAnnounce.
    /// </summary>
    public static string ANNOUNCE_SERVER_URL
    {
        get { return GameConfig.Channel.announceServer; }
    }

    // The game server of the logged-in actor.
    private static string GAME_SERVER_URL
    {
        // Looked up on every read from the current GameData.actorId. A retry reuses the url that
        // Send captured, not a fresh lookup.
        get { return LoginAsync.GetGameUrl(GameData.actorId.ToString()); }
    }

    #region Replies

    // Success: the body is the JSON of T. Error: {"error":{"errorCode":..,"errorMessage":..}}.
    public static ServiceResponse CreateResponse<T>(ResponseResult result)
    {
        // Filled by CheckReply only when it returns null, so it is read only on the success path.
        fsData data;
        // Any non-null result is either a transfer failure or a server error, and it goes back
        // unchanged, so T is decoded only from a readable, error-free body.
        ServiceResponse response = CheckReply(result, out data);
        if (response != null)
        {
            return response;
        }
        // The top-level value itself is T. For AddOrder that means the whole object is a
        // TopupOrder, not a "result" member inside it.
        return new ServiceResponse { ok = true, message = JSON.Decode<T>(data) };
    }

    // Success: {"result":T,"changes":ActorChanges,"messages":{..}} as Result<T>. Error as CreateResponse.
    public static ServiceResponse CreateResponseResult<T>(ResponseResult result)
    {
        fsData data;
        ServiceResponse response = CheckReply(result, out data);
        if (response != null)
        {
            return response;
        }
        // A readable success body that is an array or a scalar cannot hold the envelope. It is
        // logged and reported with the NETWORK_ERROR code, like a failed transfer.
        if (!data.IsDictionary)
        {
            Log.Error("CreateResponseResult<" + typeof(T).Name + ">: the reply is no object:", result.dataAsText);
            return new ServiceResponse { ok = false, error = new ServiceError(ServiceResponse.NETWORK_ERROR, "Unexpected reply") };
        }

        // The three keys are read independently, so any of them may be missing.
        Dictionary<string, fsData> dict = data.AsDictionary;
        // A missing key or a JSON null leaves the matching member at its default. For example,
        // {"changes":{..}} alone gives result == default(T) with ok still true.
        Result<T> r = new Result<T>();
        fsData value;
        // The null and IsNull checks keep JSON null from reaching JSON.Decode.
        if (dict.TryGetValue("result", out value) && value != null && !value.IsNull)
        {
            r.result = JSON.Decode<T>(value);
        }
        if (dict.TryGetValue("changes", out value) && value != null && !value.IsNull)
        {
            r.changes = JSON.Decode<ActorChanges>(value);
        }
        // Unlike the other two keys, "messages" is passed on even when it holds JSON null, and
        // SetMessages receives it as is.
        if (dict.TryGetValue("messages", out value))
        {
            r.SetMessages(value);
        }
        // ok is true even when "result" was absent, so handlers must not take a set result for
        // granted.
        return new ServiceResponse { ok = true, message = r };
    }

    // The error response for a failed transfer or an error reply; null (and the parsed body) for a success reply.
    private static ServiceResponse CheckReply(ResponseResult result, out fsData data)
    {
        // An out parameter must be assigned on every path, including the early failure return
        // below.
        data = null;
        if (result == null || !result.ok)
        {
            // A null result or !ok means the transfer failed. The message is the transport's
            // errorMessage, or null when there was no result object at all.
            return new ServiceResponse { ok = false, error = new ServiceError(ServiceResponse.NETWORK_ERROR, result == null ? null : result.errorMessage) };
        }
        // Empty or malformed text decodes to null and is reported below as a network error, not as
        // a server error.
        data = JSON.Decode(result.dataAsText);
        if (data == null)
        {
            return new ServiceResponse { ok = false, error = new ServiceError(ServiceResponse.NETWORK_ERROR, "Empty or unreadable reply") };
        }
        fsData error;
        // Only an "error" member that is itself an object counts as a server error.
        // {"error":"text"} or {"error":null} pass through as success.
        if (data.IsDictionary && data.AsDictionary.TryGetValue("error", out error) && error != null && error.IsDictionary)
        {
            // Falls back to a default ServiceError when decoding yields null, so a failed response
            // here still carries an error object.
            ServiceError serviceError = JSON.Decode<ServiceError>(error) ?? new ServiceError();
            return new ServiceResponse { ok = false, error = serviceError };
        }
        // Null tells both converters to go on and decode the data.
        return null;
    }

    #endregion

    #region Sending

    // A game-server command answered as Result<T>; the view models that talk to the server themselves send through it too.
    public static void PostResult<T>(string cmd, ServiceResponseHandler handler, params object[] fields)
    {
        // The handler gets a Result<T> in message, holding result, changes and messages. Its
        // fields are name, value, name, value as CreateForm reads them.
        Send(GAME_SERVER_URL, CreateForm(cmd, true, fields), TIME_OUT, handler, CreateResponseResult<T>);
    }

    private static void Post<T>(string cmd, ServiceResponseHandler handler, params object[] fields)
    {
        // This is the plain variant: message holds T decoded from the whole body.
        Send(GAME_SERVER_URL, CreateForm(cmd, true, fields), TIME_OUT, handler, CreateResponse<T>);
    }

    private static void PostPoll<T>(string cmd, ServiceResponseHandler handler, params object[] fields)
    {
        // Same as Post apart from POLL_TIME_OUT.
        Send(GAME_SERVER_URL, CreateForm(cmd, true, fields), POLL_TIME_OUT, handler, CreateResponse<T>);
    }

    // The user (account) server knows no game session.
    private static void PostUser<T>(string cmd, ServiceResponseHandler handler, params object[] fields)
    {
        // With withSession false, no token is added, and actorId is sent only if a caller passes
        // it in fields.
        Dictionary<string, string> form = CreateForm(cmd, false, fields);
        // Set after the fields, so the device id overwrites any "mac" field a caller passed.
        form["mac"] = GameUtil.GetUDID();
        Send(USER_SERVER_URL, form, TIME_OUT, handler, CreateResponse<T>);
    }

    private static void Send(string url, Dictionary<string, string> form, int timeout, ServiceResponseHandler handler, Func<ResponseResult, ServiceResponse> convert)
    {
        // The callback captures url, form, timeout, handler and convert. A retry therefore posts
        // the same dictionary instance, with the token read when the form was first built.
        APIGame.httpManager.POST(url, form, delegate(ResponseResult result)
        {
            // convert runs before the handler, so the handler only ever sees a ServiceResponse,
            // never the raw ResponseResult.
            ServiceResponse response = convert(result);
            // The retry entry is stored before the handler runs, so the handler can already pass
            // this response to Retry.
            if (response.IsNetWorkError())
            {
                // Keyed by the response object itself. The entry lives only as long as something
                // holds that response, and AddOrUpdate replaces an earlier action for the same
                // key.
                _retries.AddOrUpdate(response, delegate()
                {
                    // The retry runs Send again with a fresh callback, so a resend that fails
                    // registers its own new response object.
                    Send(url, form, timeout, handler, convert);
                });
            }
            // With no handler the response is still registered, but nothing holds it, so its entry
            // can vanish at the next collection.
            if (handler != null)
            {
                handler(response);
            }
        }, timeout);
    }

    // Sends again the request that got this network-error response; false when there is none.
    public static bool Retry(ServiceResponse response)
    {
        Action retry;
        // Returns false for null, for responses that never had a network error and for ones
        // already retried.
        if (response == null || !_retries.TryGetValue(response, out retry))
        {
            return false;
        }
        // Removed before running, so one response can trigger at most one resend.
        _retries.Remove(response);
        // Sending is asynchronous. True means only that the request went out again, and its answer
        // reaches the original handler as a new response.
        retry();
        return true;
    }

    // cmd, then the name/value pairs, then (for the game server) actorId and token of the session.
    private static Dictionary<string, string> CreateForm(string cmd, bool withSession, object[] fields)
    {
        // A fresh dictionary per call, which Send later captures for retries.
        Dictionary<string, string> form = new Dictionary<string, string>();
        form["cmd"] = cmd;
        // Fields are read in name/value pairs. A trailing name without a value is skipped, so
        // {"a",1,"b"} yields only a=1.
        for (int i = 0; i + 1 < fields.Length; i += 2)
        {
            // Each even element must be a string or the cast throws. A repeated name keeps its
            // last value.
            form[(string)fields[i]] = ToFormValue(fields[i + 1]);
        }
        if (withSession)
        {
            // An actorId passed by the caller, as in the auto-chess and ranking calls, takes
            // precedence over the session's.
            if (!form.ContainsKey("actorId"))
            {
                form["actorId"] = GameData.actorId.ToString();
            }
            // Assigned unconditionally, so a caller's own "token" field is replaced by the session
            // token.
            form["token"] = LoginAsync.game_token;
        }
        return form;
    }

    // Strings as they are, bools as "true"/"false", enums as their number, numbers invariant, the rest as JSON.
    private static string ToFormValue(object value)
    {
        // Null becomes an empty string, so the field is still sent rather than dropped.
        if (value == null)
        {
            return string.Empty;
        }
        // Strings pass unchanged, which is why callers that pre-encode JSON, like ShareVideo, can
        // send text as is.
        if (value is string)
        {
            return (string)value;
        }
        // Tested before IConvertible because bool implements it and Convert.ToString would give
        // "True".
        if (value is bool)
        {
            return (bool)value ? "true" : "false";
        }
        // Tested before IConvertible because an enum implements it and Convert.ToString would
        // write the member name. An enum member with value 3 is sent as "3".
        if (value is Enum)
        {
            return Convert.ToInt64(value).ToString();
        }
        // Numbers, chars and similar types end here. The invariant culture keeps 1.5 as "1.5"
        // whatever the device locale.
        if (value is IConvertible)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
        // Everything else, such as List<int> or CombatForm, is sent as its JSON text.
        return JSON.Encode(value);
    }

    #endregion

    #region Members

    // The announcement, raw: the caller decodes dataAsText as Announce.
    public static void CheckAnnounce(Action<ResponseResult> callback)
    {
        // Built by hand with only cmd, so it sends no session fields and no device id.
        Dictionary<string, string> form = new Dictionary<string, string>();
        form["cmd"] = "checkAnnounce";
        // The raw ResponseResult reaches the callback without CheckReply and without a retry
        // entry.
        APIGame.httpManager.POST(ANNOUNCE_SERVER_URL, form, delegate(ResponseResult result)
        {
            if (callback != null)
            {
                callback(result);
            }
        }, TIME_OUT);
    }

    public static void SendErrorCombatReport(int gameId, int attackId, int defenseId, int type, string error, Action<ResponseUpload> handler)
    {
        // Adapts the ServiceResponse into a ResponseUpload: ok becomes result, and the error text
        // is filled in only on failure.
        PostResult<bool>("sendErrorCombatReport", delegate(ServiceResponse response)
        {
            if (handler != null)
            {
                // ToSafeString is used for the error text on every failure, including ones where
                // error carries only a transport message.
                handler(new ResponseUpload { result = response.ok, message = response.ok ? string.Empty : Utils.ToSafeString(response.error) });
            }
        }, "gameId", gameId, "attackId", attackId, "defenseId", defenseId, "type", type, "error", error);
    }

    public static void ShareVideo(ActorInfoVO shareWithActorInfo, int videoType, long videoId, ServiceResponseHandler handler)
    {
        // Encodes the actor info here and calls the string overload, whose ToFormValue then passes
        // the JSON text unchanged.
        ShareVideo(JSON.Encode(shareWithActorInfo), videoType, videoId, handler);
    }

    // Sent without a callback: the answer's messages (the membership it made) are applied, a failure only logged.
    public static void SyncSubscription(SubscriptionVO subscription)
    {
        PostResult<bool>("syncSubscription", delegate(ServiceResponse response)
        {
            // The bool result itself is ignored; only whether CheckResponse accepts the response
            // decides between silence and a log line.
            if (!GameUtil.CheckResponse(response, false))
            {
                Log.Error("SyncSubscription failed:", Utils.ToSafeString(response.error));
            }
        }, "subscription", subscription);
    }

    public static void AcceptChestCards(List<int> cards, ServiceResponseHandler handler)
    {
        // The card list goes through ToFormValue's JSON branch, so "cards" holds a JSON array.
        PostResult<ActorStatefulChestVO>("acceptChestCards", handler, "cards", cards);
    }

    public static void AcceptEntrustTask(string slot, string mercenaries, ServiceResponseHandler handler)
    {
        // Both slot and mercenaries are strings and are sent unchanged.
        PostResult<ActorEntrustTaskVO>("acceptEntrustTask", handler, "slot", slot, "mercenaries", mercenaries);
    }

    public static void AcceptGuildFriendlyMatch(long startId, int subtype, string activityId, int siteId, CombatForm form, ServiceResponseHandler handler)
    {
        // form is a CombatForm and is sent as JSON. startId is a long, written in invariant
        // digits.
        PostResult<GuildFriendlyBattleMatchResult>("acceptGuildFriendlyMatch", handler, "startId", startId, "subtype", subtype, "activityId", activityId, "siteId", siteId, "form", form);
    }

    public static void ActorFaces(ServiceResponseHandler handler)
    {
        // ActorFaces and ActorTitles both decode their result as ActorFaceTitleList.
        PostResult<ActorFaceTitleList>("actorFaces", handler);
    }

    public static void ActorTasks(ServiceResponseHandler handler)
    {
        PostResult<ActorTaskDashboard>("actorTasks", handler);
    }

    public static void ActorTitles(ServiceResponseHandler handler)
    {
        PostResult<ActorFaceTitleList>("actorTitles", handler);
    }

    public static void AddOrder(long userId, long actorId, string optionId, int serverId, string sessionId, string count, ServiceResponseHandler handler)
    {
        // Uses Post, so the whole body is TopupOrder. The actorId passed here replaces the
        // session's in CreateForm, and count stays a string.
        Post<TopupOrder>("addOrder", handler, "userId", userId, "actorId", actorId, "optionId", optionId, "serverId", serverId, "sessionId", sessionId, "count", count);
    }

    public static void ArenaCombatHistory(ServiceResponseHandler handler)
    {
        PostResult<List<ArenaCombatHistory>>("arenaCombatHistory", handler);
    }

    public static void AutoChessAbandonCard(long actorId, string topic, int cardId, string session, ServiceResponseHandler handler)
    {
        // All auto-chess commands except AutoChessCheckState decode the bare body as
        // AutoChessStatusVO through Post or PostPoll.
        Post<AutoChessStatusVO>("autoChessAbandonCard", handler, "actorId", actorId, "topic", topic, "cardId", cardId, "session", session);
    }

    public static void AutoChessBattlePoll(long actorId, int msgId, string topic, string session, ServiceResponseHandler handler)
    {
        // Polls use POLL_TIME_OUT. msgId is written as an invariant decimal string.
        PostPoll<AutoChessStatusVO>("autoChessBattlePoll", handler, "actorId", actorId, "msgId", msgId, "topic", topic, "session", session);
    }

    public static void AutoChessBattleStart(long actorId, string topic, string session, ServiceResponseHandler handler)
    {
        Post<AutoChessStatusVO>("autoChessBattleStart", handler, "actorId", actorId, "topic", topic, "session", session);
    }

    public static void AutoChessCancelMatch(string topic, long actorId, string session, ServiceResponseHandler handler)
    {
        // The pair order differs from its siblings, but the form is a dictionary, so only the
        // names matter.
        Post<AutoChessStatusVO>("autoChessCancelMatch", handler, "topic", topic, "actorId", actorId, "session", session);
    }

    public static void AutoChessCheckState(long actorId, ServiceResponseHandler handler)
    {
        // The only auto-chess call that uses the Result envelope.
        PostResult<AutoChestState>("autoChessCheckState", handler, "actorId", actorId);
    }

    public static void AutoChessCombineCard(string topic, CombineCard combineCard, ServiceResponseHandler handler)
    {
        // Sends no actorId, so CreateForm fills in the session's. combineCard goes out as JSON.
        Post<AutoChessStatusVO>("autoChessCombineCard", handler, "topic", topic, "combineCard", combineCard);
    }

    public static void AutoChessHandsOff(long actorId, string topic, string session, ServiceResponseHandler handler)
    {
        Post<AutoChessStatusVO>("autoChessHandsOff", handler, "actorId", actorId, "topic", topic, "session", session);
    }

    public static void AutoChessMatch(MatchVo match, ServiceResponseHandler handler)
    {
        // The whole MatchVo goes as a single JSON field, and actorId comes from the session.
        Post<AutoChessStatusVO>("autoChessMatch", handler, "match", match);
    }

    public static void AutoChessMatchPoll(long actorId, string topic, int msgId, string session, ServiceResponseHandler handler)
    {
        // Same poll timeout as AutoChessBattlePoll.
        PostPoll<AutoChessStatusVO>("autoChessMatchPoll", handler, "actorId", actorId, "topic", topic, "msgId", msgId, "session", session);
    }

    public static void AutoChessMoveCard(string topic, MoveCard moveCard, ServiceResponseHandler handler)
    {
        Post<AutoChessStatusVO>("autoChessMoveCard", handler, "topic", topic, "moveCard", moveCard);
    }

    public static void AutoChessRestoreCard(long actorId, string topic, int cardId, string session, ServiceResponseHandler handler)
    {
        Post<AutoChessStatusVO>("autoChessRestoreCard", handler, "actorId", actorId, "topic", topic, "cardId", cardId, "session", session);
    }

    public static void AutoChessRobCard(long actorId, string topic, int cardId, string session, ServiceResponseHandler handler)
    {
        Post<AutoChessStatusVO>("autoChessRobCard", handler, "actorId", actorId, "topic", topic, "cardId", cardId, "session", session);
    }

    public static void AutoChessStartRobotMatch(MatchVo match, ServiceResponseHandler handler)
    {
        Post<AutoChessStatusVO>("autoChessStartRobotMatch", handler, "match", match);
    }

    public static void AutoChessSurrender(long actorId, string topic, string session, ServiceResponseHandler handler)
    {
        Post<AutoChessStatusVO>("autoChessSurrender", handler, "actorId", actorId, "topic", topic, "session", session);
    }

    public static void AutoChessSwapCard(string topic, SwapCard swapCard, ServiceResponseHandler handler)
    {
        Post<AutoChessStatusVO>("autoChessSwapCard", handler, "topic", topic, "swapCard", swapCard);
    }

    public static void BuyArenaTicket(ServiceResponseHandler handler)
    {
        PostResult<ActorDailyValue>("buyArenaTicket", handler);
    }

    public static void BuyChest(int slot, ServiceResponseHandler handler)
    {
        PostResult<ActorChest>("buyChest", handler, "slot", slot);
    }

    public static void BuyCoins(int slot, ServiceResponseHandler handler)
    {
        PostResult<bool>("buyCoins", handler, "slot", slot);
    }

    public static void BuyFitness(ServiceResponseHandler handler)
    {
        PostResult<ActorDailyValue>("buyFitness", handler);
    }

    public static void BuyGoods(int goodsId, long lastRefreshTime, ServiceResponseHandler handler)
    {
        // lastRefreshTime is a long and is sent in invariant digits.
        PostResult<GoodsPurchaseResult>("buyGoods", handler, "goodsId", goodsId, "lastRefreshTime", lastRefreshTime);
    }

    public static void BuyPromotion(int promotionId, ServiceResponseHandler handler)
    {
        PostResult<ActorShopPromotionPurchaseResult>("buyPromotion", handler, "promotionId", promotionId);
    }

    public static void CancelGuildFriendlyMatch(ServiceResponseHandler handler)
    {
        PostResult<CancelPVPMatch>("cancelGuildFriendlyMatch", handler);
    }

    public static void CancelTrialChallenge(int chapterId, ServiceResponseHandler handler)
    {
        PostResult<TrialCancelResult>("cancelTrialChallenge", handler, "chapterId", chapterId);
    }

    public static void ChallengeRival(int ranking, long rivalId, string rivalName, CombatForm form, ServiceResponseHandler handler)
    {
        PostResult<ArenaChallengeResult>("challengeRival", handler, "ranking", ranking, "rivalId", rivalId, "rivalName", rivalName, "form", form);
    }

    public static void ChangeActorStatus(string status, ServiceResponseHandler handler)
    {
        PostResult<bool>("changeActorStatus", handler, "status", status);
    }

    public static void ChangeArenaForm(CombatForm form, ServiceResponseHandler handler)
    {
        // T is ActorChanges here, so both r.result and r.changes are decoded as that type.
        PostResult<ActorChanges>("changeArenaForm", handler, "form", form);
    }

    public static void ChangeCountry(string country, ServiceResponseHandler handler)
    {
        PostResult<bool>("changeCountry", handler, "country", country);
    }

    public static void ChangeFace(int faceId, ServiceResponseHandler handler)
    {
        PostResult<bool>("changeFace", handler, "faceId", faceId);
    }

    public static void ChangeGuildName(string name, ServiceResponseHandler handler)
    {
        PostResult<bool>("changeGuildName", handler, "name", name);
    }

    public static void ChangeMineForm(string form, ServiceResponseHandler handler)
    {
        // form is a string here and is sent unchanged, unlike the CombatForm calls, which
        // JSON-encode theirs.
        PostResult<ActorSegPvpUpdateTeamResultVO>("changeMineForm", handler, "form", form);
    }

    public static void ChangeName(string name, ServiceResponseHandler handler)
    {
        PostResult<bool>("changeName", handler, "name", name);
    }

    public static void ChangeTitle(int titleId, ServiceResponseHandler handler)
    {
        PostResult<bool>("changeTitle", handler, "titleId", titleId);
    }

    public static void CheckActorMembership(ServiceResponseHandler handler)
    {
        PostResult<ActorMembership>("checkActorMembership", handler);
    }

    public static void CheckIn(int value, ServiceResponseHandler handler)
    {
        PostResult<ActorTimeAttribute>("checkIn", handler, "value", value);
    }

    public static void ClaimCheckCode(string code, ServiceResponseHandler handler)
    {
        PostResult<ActorChanges>("claimCheckCode", handler, "code", code);
    }

    public static void ClaimDailytopupReward(int sn, ServiceResponseHandler handler)
    {
        PostResult<ActorDailyTopupRewardRecordVO>("claimDailytopupReward", handler, "sn", sn);
    }

    public static void ClientAction(string action, ServiceResponseHandler handler)
    {
        PostResult<bool>("clientAction", handler, "action", action);
    }

    public static void ClientWatchAd(ServiceResponseHandler handler)
    {
        PostResult<bool>("clientWatchAd", handler);
    }

    public static void CollectAllMembershipRewards(ServiceResponseHandler handler)
    {
        PostResult<ActorMembershipRewardCollectResult>("collectAllMembershipRewards", handler);
    }

    public static void CollectFreeGift(ServiceResponseHandler handler)
    {
        PostResult<ActorShopDashboard>("collectFreeGift", handler);
    }

    public static void CollectMembershipGuildGift(long giftId, ServiceResponseHandler handler)
    {
        PostResult<ActorMembershiGuildGiftCollectResult>("collectMembershipGuildGift", handler, "giftId", giftId);
    }

    public static void CollectMembershipRewards(int rewardType, ServiceResponseHandler handler)
    {
        PostResult<ActorMembership>("collectMembershipRewards", handler, "rewardType", rewardType);
    }

    public static void CollectMembershipTimeReward(int accumulateDays, ServiceResponseHandler handler)
    {
        PostResult<ActorMembership>("collectMembershipTimeReward", handler, "accumulateDays", accumulateDays);
    }

    public static void DeleteAllMail(ServiceResponseHandler handler)
    {
        PostResult<List<ActorMail>>("deleteAllMail", handler);
    }

    public static void DeleteMail(long mailId, ServiceResponseHandler handler)
    {
        PostResult<ActorMail>("deleteMail", handler, "mailId", mailId);
    }

    public static void DismissEntrustTask(string slot, ServiceResponseHandler handler)
    {
        PostResult<ActorEntrustTaskVO>("dismissEntrustTask", handler, "slot", slot);
    }

    public static void DrawLottery(int lotteryId, bool useToken, ServiceResponseHandler handler)
    {
        // useToken goes out as "true" or "false" through the bool branch of ToFormValue.
        PostResult<ActorLotteryRewardVO>("drawLottery", handler, "lotteryId", lotteryId, "useToken", useToken);
    }

    public static void DrawLuckyBag(int bagId, int slot, ServiceResponseHandler handler)
    {
        PostResult<ActorLuckyBagVO>("drawLuckyBag", handler, "bagId", bagId, "slot", slot);
    }

    public static void EndlessDashboard(ServiceResponseHandler handler)
    {
        PostResult<ActorEndlessDashboard>("endlessDashboard", handler);
    }

    public static void EndlessRaid(int chapterId, ServiceResponseHandler handler)
    {
        PostResult<ActorEndlessDashboard>("endlessRaid", handler, "chapterId", chapterId);
    }

    public static void EntrustTaskDashboard(ServiceResponseHandler handler)
    {
        PostResult<ActorEntrustTaskDashboard>("entrustTaskDashboard", handler);
    }

    public static void ExchangeMercenary(int mercenaryId, ServiceResponseHandler handler)
    {
        PostResult<bool>("exchangeMercenary", handler, "mercenaryId", mercenaryId);
    }

    public static void FinishGuildFriendlyCombat(int subtype, string activityId, string gameId, ServiceResponseHandler handler)
    {
        PostResult<bool>("finishGuildFriendlyCombat", handler, "subtype", subtype, "activityId", activityId, "gameId", gameId);
    }

    public static void FreeFitness(ServiceResponseHandler handler)
    {
        PostResult<TimeValueBean>("freeFitness", handler);
    }

    public static void GetActivity(ServiceResponseHandler handler)
    {
        PostResult<List<ActorEvent>>("getActivity", handler);
    }

    public static void GetCombatRecord(long gameId, int gameType, ServiceResponseHandler handler)
    {
        // The result member is decoded as a string, so the handler receives the text, not a parsed
        // record.
        PostResult<string>("getCombatRecord", handler, "gameId", gameId, "gameType", gameType);
    }

    public static void GetGroupLeadingboard(long actorId, int seasonId, ServiceResponseHandler handler)
    {
        // Uses Post, so the whole body is a LeadingBoardVO. The given actorId overrides the
        // session's.
        Post<LeadingBoardVO>("getGroupLeadingboard", handler, "actorId", actorId, "seasonId", seasonId);
    }

    public static void GetGuildExpeditionSeasonRankings(int seasonId, ServiceResponseHandler handler)
    {
        PostResult<GuildExpeditionSeasonRankingResultVO>("getGuildExpeditionSeasonRankings", handler, "seasonId", seasonId);
    }

    public static void GetGuildRank(int seasonId, long actorId, ServiceResponseHandler handler)
    {
        Post<ClanLeadingBoardVO>("getGuildRank", handler, "seasonId", seasonId, "actorId", actorId);
    }

    public static void GetPVPLadderCountryRank(int seasonId, long actorId, string countryCode, ServiceResponseHandler handler)
    {
        Post<LeadingBoardVO>("getPVPLadderCountryRank", handler, "seasonId", seasonId, "actorId", actorId, "countryCode", countryCode);
    }

    public static void GetPVPLadderGlobalRank(int seasonId, long actorId, ServiceResponseHandler handler)
    {
        Post<LeadingBoardVO>("getPVPLadderGlobalRank", handler, "seasonId", seasonId, "actorId", actorId);
    }

    public static void GetPostInitialData(ServiceResponseHandler handler)
    {
        PostResult<PostInitialDataVO>("getPostInitialData", handler);
    }

    public static void GetRandomGuildList(ServiceResponseHandler handler)
    {
        PostResult<string>("getRandomGuildList", handler);
    }

    public static void GetReplayList(long actorId, string category, int grade, string version, ServiceResponseHandler handler)
    {
        PostResult<ReplayListVO>("getReplayList", handler, "actorId", actorId, "category", category, "grade", grade, "version", version);
    }

    public static void GetWeeklyChallengeRank(long actorId, string language, long eventId, ServiceResponseHandler handler)
    {
        PostResult<WeeklyEventLeaderBoardVO>("getWeeklyChallengeRank", handler, "actorId", actorId, "language", language, "eventId", eventId);
    }

    public static void GuildFriendlyBattleDashboard(ServiceResponseHandler handler)
    {
        PostResult<GuildFriendlyBattleDashboard>("guildFriendlyBattleDashboard", handler);
    }

    public static void GuildFriendlyBattleKeepAlive(int subtype, string activityId, ServiceResponseHandler handler)
    {
        PostResult<GuildFriendlyBattleMatchKeepAlive>("guildFriendlyBattleKeepAlive", handler, "subtype", subtype, "activityId", activityId);
    }

    public static void LadderCombatStartLow(CombatInitPvpDataVO initData, MD5DataBean data, ServiceResponseHandler handler)
    {
        Post<CombatPvpClientDataVO>("ladderCombatStartLow", handler, "initData", initData, "data", data);
    }

    public static void LikeReplay(long actorId, string combatId, ServiceResponseHandler handler)
    {
        PostResult<LikeReplayVO>("likeReplay", handler, "actorId", actorId, "combatId", combatId);
    }

    public static void Login(string username, string password, ServiceResponseHandler handler)
    {
        // Goes to the user server through PostUser: the device id is sent as "mac", with no token
        // and no actorId.
        PostUser<SiteUser>("login", handler, "username", username, "password", password);
    }

    public static void MailBox(ServiceResponseHandler handler)
    {
        PostResult<List<ActorMail>>("mailBox", handler);
    }

    public static void MembershipDashboard(ServiceResponseHandler handler)
    {
        PostResult<MembershipDashboard>("membershipDashboard", handler);
    }

    public static void MineCombatHistories(ServiceResponseHandler handler)
    {
        PostResult<ActorSegPvpCombatHistoriesVO>("mineCombatHistories", handler);
    }

    public static void MineDashboard(ServiceResponseHandler handler)
    {
        PostResult<ActorSegPvpDashboard>("mineDashboard", handler);
    }

    public static void MineFloorList(ServiceResponseHandler handler)
    {
        PostResult<ActorSegPvpFloorListResultVO>("mineFloorList", handler);
    }

    public static void MonthlyCard(ServiceResponseHandler handler)
    {
        PostResult<ActorTimeAttribute>("monthlyCard", handler);
    }

    public static void OpenAllMail(ServiceResponseHandler handler)
    {
        PostResult<List<ActorMail>>("openAllMail", handler);
    }

    public static void OpenArenaDailyRankingChest(ServiceResponseHandler handler)
    {
        PostResult<OpenArenaRankingChestResult>("openArenaDailyRankingChest", handler);
    }

    public static void OpenCampaignChest(int chapterId, int sn, ServiceResponseHandler handler)
    {
        PostResult<ActorChest>("openCampaignChest", handler, "chapterId", chapterId, "sn", sn);
    }

    public static void OpenDailyCreditChest(ServiceResponseHandler handler)
    {
        PostResult<OpenDailyTaskCreditChestResult>("openDailyCreditChest", handler);
    }

    public static void OpenEndlessBossSlainChest(ServiceResponseHandler handler)
    {
        PostResult<ActorEndlessDashboard>("openEndlessBossSlainChest", handler);
    }

    public static void OpenMail(long mailId, ServiceResponseHandler handler)
    {
        PostResult<ActorMail>("openMail", handler, "mailId", mailId);
    }

    public static void OpenMineChest(ServiceResponseHandler handler)
    {
        PostResult<OpenMineChestResult>("openMineChest", handler);
    }

    public static void OpenTrialChest(ServiceResponseHandler handler)
    {
        PostResult<ActorTrialDashboard>("openTrialChest", handler);
    }

    public static void PickAttachment(long mailId, ServiceResponseHandler handler)
    {
        PostResult<ActorMail>("pickAttachment", handler, "mailId", mailId);
    }

    public static void PickTaskAward(int taskId, ServiceResponseHandler handler)
    {
        PostResult<string>("pickTaskAward", handler, "taskId", taskId);
    }

    public static void PostEnterTwitchCode(long actorId, string code, ServiceResponseHandler handler)
    {
        PostResult<TwitchTournamentStateUpdateVO>("postEnterTwitchCode", handler, "actorId", actorId, "code", code);
    }

    public static void PostGetTwitchList(long actorId, ServiceResponseHandler handler)
    {
        PostResult<TwitchTournamentListResponseVO>("postGetTwitchList", handler, "actorId", actorId);
    }

    public static void PostGetTwitchTournamentLeaderboard(long actorId, ServiceResponseHandler handler)
    {
        Post<TwitchTournamentLeaderBoardVO>("postGetTwitchTournamentLeaderboard", handler, "actorId", actorId);
    }

    public static void PostJoinTwitchTournament(long actorId, string tournamentId, string password, ServiceResponseHandler handler)
    {
        PostResult<TwitchTournamentStateUpdateVO>("postJoinTwitchTournament", handler, "actorId", actorId, "tournamentId", tournamentId, "password", password);
    }

    public static void PrizeDashboard(ServiceResponseHandler handler)
    {
        PostResult<ActorPrizeDashboard>("prizeDashboard", handler);
    }

    public static void PvpLadderDashboard(ServiceResponseHandler handler)
    {
        PostResult<ActorPvpLadderDashboard>("pvpLadderDashboard", handler);
    }

    public static void RaidSite(int chapterId, int sn, int count, ServiceResponseHandler handler)
    {
        PostResult<RaidResult>("raidSite", handler, "chapterId", chapterId, "sn", sn, "count", count);
    }

    public static void RecallByAppleStore(string orderId, string transId, string receipt, ServiceResponseHandler handler)
    {
        // Each recall call answers with a bool result. Its string arguments are sent unchanged.
        PostResult<bool>("recallByAppleStore", handler, "orderId", orderId, "transId", transId, "receipt", receipt);
    }

    public static void RecallByGooglePlay(long orderId, string originalJson, string signature, ServiceResponseHandler handler)
    {
        PostResult<bool>("recallByGooglePlay", handler, "orderId", orderId, "originalJson", originalJson, "signature", signature);
    }

    public static void RecallBySamsung(string orderId, string purchaseId, ServiceResponseHandler handler)
    {
        PostResult<bool>("recallBySamsung", handler, "orderId", orderId, "purchaseId", purchaseId);
    }

    public static void RecallByTest(long orderId, string serverTicket, ServiceResponseHandler handler)
    {
        PostResult<bool>("recallByTest", handler, "orderId", orderId, "serverTicket", serverTicket);
    }

    public static void RedeemMembershipGuildGiftPoints(bool isTokenEnough, ServiceResponseHandler handler)
    {
        // The bool argument is sent as "true" or "false", and the result is decoded as an int.
        PostResult<int>("redeemMembershipGuildGiftPoints", handler, "isTokenEnough", isTokenEnough);
    }

    public static void RefreshArenaRivals(ServiceResponseHandler handler)
    {
        PostResult<List<ActorArenaInfo>>("refreshArenaRivals", handler);
    }

    public static void Register(string username, string password, ServiceResponseHandler handler)
    {
        // Built the same way as Login, differing only in cmd.
        PostUser<SiteUser>("register", handler, "username", username, "password", password);
    }

    public static void ReplaceChestCards(List<int> cards, ServiceResponseHandler handler)
    {
        PostResult<ActorStatefulChestVO>("replaceChestCards", handler, "cards", cards);
    }

    public static void ReplaceDailyTask(int taskId, ServiceResponseHandler handler)
    {
        PostResult<ActorTaskDashboard>("replaceDailyTask", handler, "taskId", taskId);
    }

    public static void ResetArenaCD(ServiceResponseHandler handler)
    {
        PostResult<int>("resetArenaCD", handler);
    }

    public static void ResetLottery(int lotteryId, ServiceResponseHandler handler)
    {
        PostResult<ActorLotteryVO>("resetLottery", handler, "lotteryId", lotteryId);
    }

    public static void ResetLuckyBag(int bagId, bool free, ServiceResponseHandler handler)
    {
        PostResult<ActorLuckyBagVO>("resetLuckyBag", handler, "bagId", bagId, "free", free);
    }

    public static void RewardEntrustTask(string slot, ServiceResponseHandler handler)
    {
        PostResult<ActorEntrustTaskVO>("rewardEntrustTask", handler, "slot", slot);
    }

    public static void SelectChestCard(int mercenaryId, int sn, ServiceResponseHandler handler)
    {
        PostResult<ActorStatefulChestVO>("selectChestCard", handler, "mercenaryId", mercenaryId, "sn", sn);
    }

    public static void SendGuildTalk(string message, ServiceResponseHandler handler)
    {
        PostResult<bool>("sendGuildTalk", handler, "message", message);
    }

    public static void SendMembershipGuildGift(ServiceResponseHandler handler)
    {
        PostResult<MembershipDashboard>("sendMembershipGuildGift", handler);
    }

    public static void ShareVideo(string shareWithActorInfo, int videoType, long videoId, ServiceResponseHandler handler)
    {
        // The second ShareVideo overload; shareWithActorInfo must already be text.
        PostResult<bool>("shareVideo", handler, "shareWithActorInfo", shareWithActorInfo, "videoType", videoType, "videoId", videoId);
    }

    public static void ShopDashboard(ServiceResponseHandler handler)
    {
        PostResult<ActorShopDashboard>("shopDashboard", handler);
    }

    public static void StartEndlessCombat(int chapterId, CombatForm form, ServiceResponseHandler handler)
    {
        PostResult<EndlessCombatStartResult>("startEndlessCombat", handler, "chapterId", chapterId, "form", form);
    }

    public static void StartGuildFriendlyMatch(int subtype, string activityId, int siteId, CombatForm form, ServiceResponseHandler handler)
    {
        PostResult<GuildFriendlyBattleMatchResult>("startGuildFriendlyMatch", handler, "subtype", subtype, "activityId", activityId, "siteId", siteId, "form", form);
    }

    public static void StartMineCombat(string defenderId, string form, string costAmount, ServiceResponseHandler handler)
    {
        // All three values are strings here, so costAmount is sent as given rather than formatted
        // as a number.
        PostResult<ActorSegPvpFigntResultVO>("startMineCombat", handler, "defenderId", defenderId, "form", form, "costAmount", costAmount);
    }

    public static void StartTrialCombat(int chapterId, int siteId, int sn, long lastRefreshTime, CombatForm form, ServiceResponseHandler handler)
    {
        PostResult<TrialCombatStartResult>("startTrialCombat", handler, "chapterId", chapterId, "siteId", siteId, "sn", sn, "lastRefreshTime", lastRefreshTime, "form", form);
    }

    public static void SyncActorData(ServiceResponseHandler handler)
    {
        // The Actor is decoded from the "result" member of the envelope.
        PostResult<Actor>("syncActorData", handler);
    }

    public static void TopupOptions(string paymentGateway, long userId, ServiceResponseHandler handler)
    {
        // Uses Post and runs on the game server with the session's actorId and token, next to the
        // given userId.
        Post<TopupOptionBoard>("topupOptions", handler, "paymentGateway", paymentGateway, "userId", userId);
    }

    public static void TrialDashboard(ServiceResponseHandler handler)
    {
        PostResult<ActorTrialDashboard>("trialDashboard", handler);
    }

    public static void UpgradeMercenary(int mercenaryId, int level, ServiceResponseHandler handler)
    {
        PostResult<ActorMercenary>("upgradeMercenary", handler, "mercenaryId", mercenaryId, "level", level);
    }

    public static void UploadReplay(long actorId, string combatId, ServiceResponseHandler handler)
    {
        PostResult<bool>("uploadReplay", handler, "actorId", actorId, "combatId", combatId);
    }

    public static void ViewReplay(long actorId, string combatId, ServiceResponseHandler handler)
    {
        // Sends the given actorId, which replaces the session's in the form.
        PostResult<bool>("viewReplay", handler, "actorId", actorId, "combatId", combatId);
    }

    #endregion
}
