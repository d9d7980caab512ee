/// <summary>
/// CA响应协议基本格式
/// </summary> 
public class CAMessage
{
    /// <summary>
    /// 响应动作
    /// </summary>
    public string action {get; set;}

    /// <summary>
    /// 相应状态码
    /// </summary>
    public string code {get; set;}

    /// <summary>
    /// 响应消息
    /// </summary>
    public string message {get; set;}

    /// <summary>
    /// 响应成功
    /// </summary>
    /// <value><c>true</c> if ok; otherwise, <c>false</c>.</value>
    public bool OK { get { return this.code == "0"; } }

    /// <summary>
    /// 获取错误码
    /// </summary>
    /// <value>The error code.</value>
    public int errorCode { get {
            int _sucCode;
            // A null or non-numeric code gives -1 instead of throwing.
            if (!int.TryParse(this.code, out _sucCode))
                return -1;
            return _sucCode;
        } }

    public override string ToString()
    {
        // A successful response prints "true", and any other response prints its message.
        return string.Format("action: {0}, {1}", action, OK ? "true" : message);
    }
}
