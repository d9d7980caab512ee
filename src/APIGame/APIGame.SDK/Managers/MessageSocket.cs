/// <summary>
/// 消息推送连接: the push channel opened on entering the game (InitialBean's messageSocket url) and closed on logout.
/// Nothing in the game listens to events on it, so it only holds the connection's state.
/// </summary>
public class MessageSocket
{
    private string _url = string.Empty;
    private bool _connected;

    /// <summary>
    /// 连接的地址; empty while closed
    /// </summary>
    public string url
    {
        get { return _url; }
    }

    public bool isConnected
    {
        get { return _connected; }
    }

    /// <summary>
    /// 连接: an open connection to another address is closed first.
    /// </summary>
    public void Connect(string url)
    {
        if (_connected && url == _url)
        {
            return;
        }
        Close();
        if (string.IsNullOrEmpty(url))
        {
            Log.Debug("MessageSocket: no url to connect to.");
            return;
        }
        _url = url;
        _connected = true;
        Log.Debug("MessageSocket connected:", url);
    }

    public void Close()
    {
        if (!_connected)
        {
            return;
        }
        Log.Debug("MessageSocket closed:", _url);
        _connected = false;
        _url = string.Empty;
    }
}
