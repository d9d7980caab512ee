/*
 * Long-polls the message broker for the player's guild topic and passes what arrives on through
 * SuperFunction events. Start resets state, then either subscribes (clearing chat bubbles and
 * making a 10-second request) or goes straight to Poll. Each response goes through CheckResponse
 * and GetMessages, and every outcome leads to another Poll, so the loop keeps running until Clear
 * stops the coroutine or no guild is found. Chat messages are sorted by time, and the newest time
 * is sent back as "time" on the next request. POST keeps one request and one coroutine at a time
 * in static fields. The file also holds a pool entry, a PvP match result and the ad factory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FullSerializer;
using UnityEngine;
using UnityEngine.Networking;

//mbroker服务器接口
public static class MessageSystem
{
    /// <summary>
    /// Fields are filled from the broker's JSON; GetMessages treats type 0 as chat and sends every
    /// other type to notifications.
    /// </summary>
    public class Message
    {
        public Message()
        {

        }
        public long id { get; set; } // 自增的消息ID由消息服务器产生
        public string sender { get; set; } // 发送者ID
        public string txt { get; set; } // 消息内容
        public long time { get; set; } // 消息创建时间
        public int type { get; set; } //消息类型（聊天，学习的，本地通知）
        public string receiver { get; set; } // 接收交换机
    }

    /// <summary>
    /// Seconds a poll request may stay open; Subscribe uses 10 instead.
    /// </summary>
    private const int POLL_TIME_OUT = 90;
    /// <summary>
    /// Scratch list shared between calls; GetMessages empties it after each dispatch.
    /// </summary>
    private static List<Message> sortList = new List<Message>();

    /// <summary>
    /// Filled with the topic, e.g. "guild.7" gives "/mbroker/poll/guild.7", which is appended to
    /// the message server base URL.
    /// </summary>
    private const string url1 = "/mbroker/poll/{0}";
    public const string TOPIC_STR = "guild.{0}";
    /// <summary>
    /// Only format argument 0 is used, giving "messageSyetem_0".
    /// </summary>
    public const string EVENT_NAME = "messageSyetem_{0}";
    public const string EVENT_CLEAR_CHAT_MESSAGE = "clearChatMessage"; // 清空聊天界面的消息气泡

    /// <summary>
    /// Time of the newest chat message delivered so far; 0 asks for messages from the start.
    /// </summary>
    private static long lastTime = 0L;

    private static Coroutine pollCoroutine;

    public static void Start()
    {
        // Clear must run first, so any unfinished request is dropped and lastTime is 0 before the
        // topic is requested again.
        Clear();
        if (APIGame.viewModelManager.guildViewModel.guildDashboard != null
            && APIGame.viewModelManager.guildViewModel.guildDashboard.record.guild != null)
        {
            Subscribe();
        }
        else
        {
            // Poll also needs actorGuild; without it nothing is sent and the loop does not start.
            Poll();
        }
    }

    // 订阅一个工会聊天消息
    private static void Subscribe()
    {
        // 请求新聊天消息之前，先清空聊天界面的消息气泡
        superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, MessageSystem.EVENT_CLEAR_CHAT_MESSAGE);

        Dictionary<string, string> post = new Dictionary<string, string>();
        post["uid"] = LoginAsync.game_actorId;
        string topic = string.Format(TOPIC_STR, APIGame.viewModelManager.guildViewModel.guildDashboard.actorGuild.guild.id);
        post["topic"] = topic;
        post["time"] = lastTime.ToString();
        string url = GameData.initialBean.messageUrl + string.Format(url1, topic);

        POST(url, post, delegate(ResponseResult result) 
        {
            Log.Debug("Subscribe result:", result);
            // Whatever the result, SubscribeOver goes on to start the poll loop.
            SubscribeOver(GameService.CreateResponse<Message[]>(result));
        }, 10);
    }

    // 终止订阅（清空空闲线程）
    private static void Clear()
    {
        lastTime = 0;

        // pollCoroutine is null once a request has finished, so only an unfinished request is
        // disposed; its handler then never runs, which ends the Poll chain.
        if (pollCoroutine != null)
        {
            wwwRequest.Dispose();
            wwwRequest = null;

            Game.Mono.StopCoroutine(pollCoroutine);
            pollCoroutine = null;
        }
    }

    // 订阅成功之后的回调
    private static void SubscribeOver(ServiceResponse _response)//底层解析后的消息体，ServiceResponse
    {
        if (GameUtil.CheckResponse(_response, false, true))
        {
            Message[] _ms = _response.message as Message[];
            GetMessages(_ms);
        }
        else {
            APIGame.ddnaManager.SendGameFlow("GAMEFLOW_SERVER_FAIL", "4", _response.error == null ? string.Empty : _response.error.ToString(), string.Empty);
        }

        // Polling starts even when the subscribe request failed.
        Poll();
    }

    /// <summary>
    /// 客户端向服务器发送POLL类型的NB通信数据类型，并且返回信息．
    /// </summary>
    private static void Poll()
    {
        Dictionary<string, string> post = new Dictionary<string, string>();
        post["uid"] = LoginAsync.game_actorId;
        if (APIGame.viewModelManager.guildViewModel.guildDashboard != null
            && APIGame.viewModelManager.guildViewModel.guildDashboard.record.guild != null
            && APIGame.viewModelManager.guildViewModel.guildDashboard.actorGuild != null
            )
        {
            string topic = string.Format(TOPIC_STR, APIGame.viewModelManager.guildViewModel.guildDashboard.actorGuild.guild.id);
            post["topic"] = topic;
            post["time"] = lastTime.ToString();
            string url = GameData.initialBean.messageUrl + string.Format(url1, topic);

            POST(url, post, PollReceive, POLL_TIME_OUT);
        }
    }

    private static void PollReceive(ResponseResult _result)
    {
        Log.Debug("Poll result:", _result.dataAsText);
        try
        {
            int _errorCode = PollOver(GameService.CreateResponse<Message[]>(_result));
            // Only -1 waits 5 seconds before the next poll; success, any other code, or an
            // exception polls again at once.
            if (_errorCode == -1)			//-1 卡死
            {
                Utils.SetTimeout(delegate ()
                {
                    Poll();
                }, 5f, true);
            }
            else
            {
                Poll();
            }
        }
        catch (Exception e)
        {
            Log.Error("PollReceive exception:", e);
            Poll();
        }
    }

    private static int PollOver(ServiceResponse response)
    {
        if (GameUtil.CheckResponse(response, false, true))
        {
            if (response.message != null)
            {
                Message[] _ms = response.message as Message[];
                GetMessages(_ms);
            }
            return 0;
        }
        else
        {
            // A failure with no error object is reported as -2, so it does not trigger the delay.
            int errorCode = response.error == null ? -2 : response.error.errorCode;
            APIGame.ddnaManager.SendGameFlow("GAMEFLOW_SERVER_FAIL", "4", errorCode.ToString(), string.Empty);
            return errorCode;
        }
    }

    private static void GetMessages(Message[] _ms)
    {
        if (_ms != null && _ms.Length > 0)
        {
            for (int i = 0; i < _ms.Length; i++)
            {
                Message _m = _ms[i];
                // A message is kept only if its text is non-empty and its receiver matches the
                // current guild topic, which is rebuilt for each message.
                string cTopic = string.Format(TOPIC_STR, APIGame.viewModelManager.guildViewModel.guildDashboard.actorGuild.guild.id);
                if (string.IsNullOrEmpty(_m.txt) == false && cTopic == _m.receiver)
                {
                    if (_m.type == 0)
                    {
                        sortList.Add(_m);
                    }
                    else
                    {
                        Debug.Log("get message!");

                        // Non-chat types show their text as a notification.
                        GameNotification.GameNotificationData data = new GameNotification.GameNotificationData("basic_teaching_move", _m.txt, "c");
                        superFunction.SuperFunction.Instance.DispatchEvent<GameNotification.GameNotificationData>(GameNotification.eventGo, "eventName", data);
                    }
                }
            }

            if (sortList.Count > 0)
            {
                // Sorted by ascending time: times 300, 100, 200 become 100, 200, 300, and lastTime
                // becomes 300. Listeners get the shared list, which is cleared right after
                // dispatch, so they must copy it if they keep it.
                sortList.Sort(SortMessage);
                superFunction.SuperFunction.Instance.DispatchEvent<List<Message>>(APIGame.Instance().gameObject, string.Format(EVENT_NAME,0), sortList);
                lastTime = sortList[sortList.Count - 1].time;
                sortList.Clear();
            }
        }
    }

    /// <summary>
    /// Compares the values instead of subtracting them, so large long times cannot overflow the int
    /// result.
    /// </summary>
    private static int SortMessage(Message _ms1, Message _ms2)
    {
        if (_ms1.time > _ms2.time)
        {
            return 1;
        }
        else if (_ms1.time < _ms2.time)
        {
            return -1;
        }
        return 0;
    }

    /********************************** 以下为 UnityWebRequest 异步通信方式 **********************************/
    private static UnityWebRequest wwwRequest;
    private static void POST(string url, Dictionary<string, string> post, ResponseHandler handler, int timeout = 10)
    {
        // A request that is still running only causes a log line; the new request replaces it in
        // both static fields.
        if (pollCoroutine != null)
        {
            Debug.LogError("chat post error!");
        }

        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> pair in post)
        {
            form.AddField(pair.Key, pair.Value);
        }

        wwwRequest = UnityWebRequest.Post(url, form);
        // UnityWebRequest.timeout is in seconds.
        wwwRequest.timeout = timeout;

        pollCoroutine = Game.Mono.StartCoroutine(WaitForRequest(wwwRequest, handler));
    }

    // 参考：UnityWebRequest -> Using UnityWebRequest with coroutines
    private static IEnumerator WaitForRequest(UnityWebRequest www, ResponseHandler handler)
    {
        yield return www.Send();

        // Cleared before the handler runs, so the Poll chained from the handler does not hit the
        // busy check in POST, and Clear no longer treats this request as unfinished.
        pollCoroutine = null;

        // Only a transport error or a status below 200 counts as a failure; any other status
        // passes the body bytes on with ok set.
        if (www.isError || www.responseCode < 200)
        {
            Log.Error("WebRequest got error:", www.url, www.responseCode, www.error, www.downloadHandler.text);
            handler(new ResponseResult
            {
                ok = false,
                statusCode = (int)www.responseCode,
                errorMessage = www.error
            });
        }
        else
        {
            // Or retrieve results as binary data
            byte[] results = www.downloadHandler.data;
            handler(new ResponseResult
            {
                ok = true,
                data = results
            });
        }

        www.Dispose();
    }
}

/// <summary>
/// Pairs a pooled GameObject with an in-use flag; Destory gives the entry back to the pool by
/// clearing the flag and deactivating the object, not destroying it.
/// </summary>
public class PoolItem
{
    public bool isUse;
    public GameObject obj;

    public PoolItem(bool isUse, GameObject obj)
    {
        this.isUse = isUse;
        this.obj = obj;
    }

    public void Destory()
    {
        isUse = false;
        obj.SetActive(false);
    }
}

public class PvpMatchResultVO : PvpResponseMessageVO
{
    public PvpMatchResultVO()
    {
    }

    public PvpGameBean game { get; set; }
    public long preparableTime { get; set; }
    public long createTime { get; set; }
    public int battleMapId { get; set; }
    public RaceActor attacker { get; set; }
    public RaceActor defender { get; set; }
    public string attackerTeam { get; set; }
    public string defenderTeam { get; set; }
    public List<float> rands { get; set; }

    /// <summary>
    /// The team JSON is decoded again on every read, so callers that use it more than once should
    /// keep the result.
    /// </summary>
    public CombatInitPvpTeamVO attackerTeamVO
    {
        get { return JSON.Decode<CombatInitPvpTeamVO>(attackerTeam); }
    }

    public CombatInitPvpTeamVO defenderTeamVO
    {
        get { return JSON.Decode<CombatInitPvpTeamVO>(defenderTeam); }
    }
}
/**
* 广告Factory
*/
public static class AdFactory
{
    /// <summary>
    /// NULL returns null, so callers must check before using the ad; any value not listed throws.
    /// </summary>
    public static IAd Create(GameConfig.Ad _ad)
    {
        switch (_ad)
        {
            case GameConfig.Ad.UNITY:
                return new AdUnity();
            case GameConfig.Ad.YOMOB:
                return new AdYomob();
            case GameConfig.Ad.NULL:
                return null;
            default:
                throw new Exception("unknown ad:" + _ad);
        }
    }
}
