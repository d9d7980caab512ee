using System;
using System.Text.Json;
using SocketIOClient;
using SocketIOClient.Common;

/// <summary>
/// 消息推送连接: the push channel opened on entering the game (InitialBean's messageSocket url) and closed on logout
/// (socket.io, as PVPSocket). Each message the server pushes is dispatched on the main thread as the game event
/// "EVENT_MESSAGE_" + its name with its MessageResponse (FriendlyBattleViewModel hears "EVENT_MESSAGE_FRIENDLY_BATTLE_ACTION");
/// an open connection is told as "EVENT_FRIENDLY_BATTLE_SOCKET_CONNECTED".
/// </summary>
public class MessageSocket
{
    private string _url = string.Empty;
    private bool _connected;
    private SocketIO _socket;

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
        if (_socket != null && url == _url)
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
        SocketIO socket = new SocketIO(new Uri(url), new SocketIOOptions { EIO = EngineIO.V4, Transport = TransportProtocol.WebSocket });
        _socket = socket;
        socket.OnConnected += (sender, e) => OnMainThread(socket, () =>
        {
            _connected = true;
            Log.Debug("MessageSocket connected:", url);
            Game.DispatchEvent("EVENT_FRIENDLY_BATTLE_SOCKET_CONNECTED");
        });
        socket.OnDisconnected += (sender, reason) => OnMainThread(socket, () => _connected = false);
        socket.OnAny((eventName, context) =>
        {
            string json = context.GetValue<JsonElement>(0).GetRawText();
            OnMainThread(socket, () => Game.DispatchEvent("EVENT_MESSAGE_" + eventName, JSON.Decode<MessageResponse>(json)));
            return System.Threading.Tasks.Task.CompletedTask;
        });
        socket.ConnectAsync().ContinueWith(task => OnMainThread(socket, () => Log.Debug("MessageSocket could not connect:", task.Exception.GetBaseException().Message)),
            System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
    }

    // Runs on the main thread, unless the socket has been closed or replaced meanwhile.
    private void OnMainThread(SocketIO socket, Action action)
    {
        Loom.QueueOnMainThread(() =>
        {
            if (_socket == socket)
            {
                action();
            }
        });
    }

    public void Close()
    {
        SocketIO socket = _socket;
        if (socket == null)
        {
            return;
        }
        Log.Debug("MessageSocket closed:", _url);
        _socket = null;
        _connected = false;
        _url = string.Empty;
        socket.DisconnectAsync().ContinueWith(task => socket.Dispose());
    }
}
