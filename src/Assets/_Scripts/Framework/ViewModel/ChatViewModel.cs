/*
 * Turns batches of raw message-system messages into typed MessageDetail entries for the chat UI
 * and keeps them in the shared messages list. Each entry's Init decides whether the sender is the
 * logged-in actor and decodes the payload into the matching chat, replay, donation or notify
 * object; entries whose Init fails are dropped. The list is emptied on actor logout or on the
 * clear-chat event. GetMessage and Clear call DispatchChange so views refresh, and Publish only
 * sends text to the server.
 */
using System.Collections.Generic;
using static MessageSystem;
using superFunction;
/// <summary>消息系统</summary>
public class ChatViewModel : ViewModel
{
    //聊天文本
    public class MessageChat
    {
        public string data { get; set; }
    }
    public class MessageVideo
    {
        /// <summary>对手信息</summary>
        public string opponent { get; set; }
        /// <summary>对手信息</summary>
        public ActorInfoVO opponentData { get; set; }
        /// <summary>回放类型</summary>
        public int videoType { get; set; }
        /// <summary>回放ID</summary>
        public long videoId { get; set; }
        public ActorInfos actorInfos { get; set; }
        /// <summary>
        /// Decodes the same opponent JSON into two shapes and succeeds if either one decodes, so a
        /// replay whose opponent string fits only ActorInfos still counts as valid; it returns
        /// false only when both results are null.
        /// </summary>
        public bool Init()
        {
            opponentData = JSON.Decode<ActorInfoVO>(opponent);
            actorInfos = JSON.Decode<ActorInfos>(opponent);
            if (opponentData == null && actorInfos == null)
            {
                return false;
            }
            return true;
        }
    }
    //捐赠
    public class MessageDonate
    {
        /// <summary>佣兵ID</summary>
        public int mercenearyId { get; set; }
        /// <summary>兵卡数量</summary>
        public int num { get; set; }
    }

    //通知
    public class MessageNotify
    {
        /// <summary>行为</summary>
        public string action { get; set; }

        /// <summary>发起人</summary>
        public IdName actor { get; set; }

        /// <summary>被发起人</summary>
        public IdName target { get; set; }

        /// <summary>配置</summary>
        public string additionInfo { get; set; }
    }

    //消息数据类型
    public enum MessageType
    {
        /// <summary>我的聊天</summary>
        MY_CHAT = 0,
        /// <summary>我的回放</summary>
        MY_VIDEO = 1,
        /// <summary>我的捐赠</summary>
        MY_DONATE = 2,
        /// <summary>通知</summary>
        NOTIFY = 3,
        /// <summary>接收聊天</summary>
        OTHER_CHAT = 4,
        /// <summary>接收回放</summary>
        OTHER_VIDEO = 5,
        /// <summary>接收捐赠</summary>
        OTHER_DONATE = 6
    }
    //用于UI显示类型
    public enum HeadType
    {
        NULL,
        MY,
        OTHERS,
    }

    /// <summary>
    /// One list entry, decoded from a raw message's text; messageType, headType and the payload
    /// fields stay unset until Init runs, and only the payload matching the type is filled.
    /// </summary>
    public class MessageDetail
    {
        public MessageType messageType;
        public HeadType headType;
        public long sendTime { get; set; }
        public int type { get; set; }
        public string data { get; set; }
        public string sender { get; set; }
        public ActorInfoVO senderData { get; set; }

        public MessageChat messageChat;
        public MessageVideo messageVideo;
        public MessageDonate messageDonate;
        public MessageNotify messageNotify;
        public bool Init()
        {
            senderData = JSON.Decode<ActorInfoVO>(sender);
            // The stored type is read as a MY_* value and rewritten to its OTHER_* counterpart
            // when someone else sent it; for example type 1 from another actor becomes OTHER_VIDEO
            // with HeadType.OTHERS. A type matching no case keeps the defaults MY_CHAT and NULL
            // and still returns true.
            switch ((MessageType)type)
            {
                case MessageType.MY_CHAT:
                    // Ownership compares the sender id as text with LoginAsync.game_actorId, the
                    // same test the replay and donation cases repeat.
                    if (senderData.id.ToString() == LoginAsync.game_actorId)
                    {
                        messageType = (MessageType)type;
                        headType = HeadType.MY;
                    }
                    else
                    {
                        messageType = MessageType.OTHER_CHAT;
                        headType = HeadType.OTHERS;
                    }
                    messageChat = JSON.Decode<MessageChat>(data);
                    if (messageChat == null)
                    {
                        return false;
                    }
                    break;
                case MessageType.MY_VIDEO:
                    if (senderData.id.ToString() == LoginAsync.game_actorId)
                    {
                        messageType = (MessageType)type;
                        headType = HeadType.MY;
                    }
                    else
                    {
                        messageType = MessageType.OTHER_VIDEO;
                        headType = HeadType.OTHERS;
                    }
                    messageVideo = JSON.Decode<MessageVideo>(data);
                    // Short-circuiting means the nested Init runs only when decoding produced an
                    // object, and its failure rejects the whole entry.
                    if (messageVideo == null || !messageVideo.Init())
                    {
                        return false;
                    }
                    break;
                case MessageType.MY_DONATE:
                    if (senderData.id.ToString() == LoginAsync.game_actorId)
                    {
                        messageType = (MessageType)type;
                        headType = HeadType.MY;
                    }
                    else
                    {
                        messageType = MessageType.OTHER_DONATE;
                        headType = HeadType.OTHERS;
                    }
                    messageDonate = JSON.Decode<MessageDonate>(data);
                    if (messageDonate == null)
                    {
                        return false;
                    }
                    break;
                // Notifications have no own or other variant, so headType NULL gives the UI no
                // sender side.
                case MessageType.NOTIFY:
                    messageType = (MessageType)type;
                    headType = HeadType.NULL;
                    messageNotify = JSON.Decode<MessageNotify>(data);
                    if (messageNotify == null)
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }
    }
    //消息列表
    public List<MessageDetail> messages = new List<MessageDetail>();
    public ChatViewModel()
    {
        // Three sources feed the list: logout clears it, the message event with index 0 delivers
        // batches to GetMessage, and the clear-chat event calls Clear.
        APIGame.eventManager.Register(EventNotifyType.ACTOR_LOGOUT, OnActorLogout);
        //注册获取消息事件
        SuperFunction.Instance.AddEventListener<List<Message>>(APIGame.Instance().gameObject,
            string.Format("messageSyetem_{0}", 0), GetMessage);
        //注册清空聊天消息事件
        SuperFunction.Instance.AddEventListener(APIGame.Instance().gameObject, "clearChatMessage", Clear);
    }


    private void OnActorLogout(object obj)
    {
        // Unlike Clear, no DispatchChange follows, so views are not told of this emptying.
        if (messages != null)
        {
            messages.Clear();
        }
    }

    /// <summary>获取消息</summary>
    private void GetMessage(int _index, List<Message> _ms)
    {
        for (int i = 0; i < _ms.Count; i++)
        {
            MessageDetail md = JSON.Decode<MessageDetail>(_ms[i].txt);
            // Entries whose Init returns false are skipped; DispatchChange below runs once per
            // batch, even when nothing was added.
            if (md.Init())
            {
                messages.Add(md);
            }

        }
        //更新UI
        DispatchChange();
    }
    /// <summary>清空消息</summary>
    private void Clear(int _index)
    {
        messages.Clear();
        //更新UI
        DispatchChange();
    }
    /// <summary>发布消息</summary>
    public void Publish(string _str)
    {
        // The sent text is not added to messages here; PublishOver receives the server response.
        GameService.SendGuildTalk(_str, PublishOver);
    }

    void PublishOver(ServiceResponse _response)
    {
    }
}
