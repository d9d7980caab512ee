/// <summary>
/// 天梯实时通道的连接事件
/// </summary>
public enum LadderResultMessageEvent
{
    /// <summary>
    /// 已经（重新）连接
    /// </summary>
    reconnect,

    /// <summary>
    /// 重连超时，连接已断开
    /// </summary>
    reconnectOut
}
