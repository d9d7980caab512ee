/// <summary>
/// 推送的消息: data 是一条 MessageDetail 的 JSON
/// </summary>
public class MessageResponse
{
    public MessageResponse()
    {
    }

    public string data { get; set; }
}
