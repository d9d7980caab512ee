/// <summary>
/// 公会成员事件消息的类型 (MessageDetail.type, 服务器的数值)
/// </summary>
public enum GuildActorEventMsgType
{
    // 有人发起约战
    JOIN_FRIENDLY_MATCH = 4,

    // 有人取消约战
    CANCEL_FRIENDLY_MATCH = 5,

    // 约战成功, 开始战斗
    FINISH_FRIENDLY_MATCH = 6,

    // 友谊赛战斗结束
    FINISH_FRIENDLY_COMBAT = 7
}
