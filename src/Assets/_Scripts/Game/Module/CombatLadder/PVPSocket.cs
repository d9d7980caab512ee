using System;
using System.Collections.Generic;
using System.Text.Json;
using FullSerializer;
using SocketIOClient;
using SocketIOClient.Common;

/// <summary>
/// The real-time channel of ranked-ladder combat (socket.io in the game, on the SocketIOClient package): its connection
/// state, the handler of the connection events ("connect", "disconnect", "reconnect", "reconnecting",
/// "reconnect_attempt", "error"), the handlers of the server's messages by name, and the messages waiting to be sent
/// while the channel is not open, with their acknowledgement handlers. The socket's events arrive on its own thread and
/// are handed to the main thread (Loom), where the game's handlers run.
/// </summary>
public class PVPSocket
{
    private class PendingMessage
    {
        public string eventName;
        public string data;
        public Action<string> ack;
    }

    private string _url;
    private bool _isOpen;
    private bool _wasOpen;
    private SocketIO _socket;
    private Action<string, object> _socketEventHandler;
    private readonly Dictionary<string, Action<string, fsData>> _messageHandlers = new Dictionary<string, Action<string, fsData>>();
    private readonly List<PendingMessage> _pendingMessages = new List<PendingMessage>();

    public bool IsOpen
    {
        get { return _isOpen; }
    }

    public void Connect(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            throw new ArgumentException("PVPSocket: no url to connect to.");
        }
        _url = url;
        Log.Debug("PVPSocket connecting:", _url);
        SocketIO socket = new SocketIO(new Uri(url), new SocketIOOptions { EIO = EngineIO.V4, Transport = TransportProtocol.WebSocket });
        _socket = socket;
        socket.OnConnected += (sender, e) => OnMainThread(socket, () =>
        {
            _isOpen = true;
            SocketEvent("connect", null);
            if (_wasOpen)
            {
                SocketEvent("reconnect", null);
            }
            _wasOpen = true;
            List<PendingMessage> pending = new List<PendingMessage>(_pendingMessages);
            _pendingMessages.Clear();
            pending.ForEach(message => SendMessage(message.eventName, message.data, message.ack));
        });
        socket.OnDisconnected += (sender, reason) => OnMainThread(socket, () =>
        {
            _isOpen = false;
            SocketEvent("disconnect", reason);
        });
        socket.OnReconnectAttempt += (sender, attempt) => OnMainThread(socket, () =>
        {
            SocketEvent("reconnect_attempt", attempt);
            SocketEvent("reconnecting", attempt);
        });
        socket.OnError += (sender, error) => OnMainThread(socket, () => SocketEvent("error", error));
        socket.OnAny((eventName, context) =>
        {
            string json = context.GetValue<JsonElement>(0).GetRawText();
            OnMainThread(socket, () =>
            {
                Action<string, fsData> handler;
                if (_messageHandlers.TryGetValue(eventName, out handler))
                {
                    handler(eventName, fsJsonParser.Parse(json));
                }
            });
            return System.Threading.Tasks.Task.CompletedTask;
        });
        socket.ConnectAsync().ContinueWith(task => OnMainThread(socket, () => SocketEvent("error", task.Exception.GetBaseException().Message)),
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

    private void SocketEvent(string eventName, object data)
    {
        if (_socketEventHandler != null)
        {
            _socketEventHandler(eventName, data);
        }
    }

    public void OnSocketEvent(Action<string, object> handler)
    {
        _socketEventHandler = handler;
    }

    public void On(string eventName, Action<string, fsData> handler)
    {
        _messageHandlers[eventName] = handler;
    }

    public void Off(string eventName)
    {
        _messageHandlers.Remove(eventName);
    }

    public void SendMessage(string eventName, string data, Action<string> ack = null)
    {
        if (!_isOpen)
        {
            _pendingMessages.Add(new PendingMessage { eventName = eventName, data = data, ack = ack });
            return;
        }
        SocketIO socket = _socket;
        System.Threading.Tasks.Task sending = ack == null ? socket.EmitAsync(eventName, new object[] { data }) : socket.EmitAsync(eventName, new object[] { data }, message =>
        {
            JsonElement value = message.GetValue<JsonElement>(0);
            string text = value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
            OnMainThread(socket, () => ack(text));
            return System.Threading.Tasks.Task.CompletedTask;
        });
        // A message the lost connection did not carry waits for the next one, as socket.io buffers it.
        sending.ContinueWith(task => OnMainThread(socket, () => _pendingMessages.Add(new PendingMessage { eventName = eventName, data = data, ack = ack })),
            System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
    }

    public void Close()
    {
        SocketIO socket = _socket;
        _socket = null;
        _isOpen = false;
        _url = null;
        _socketEventHandler = null;
        _messageHandlers.Clear();
        _pendingMessages.Clear();
        if (socket != null)
        {
            socket.DisconnectAsync().ContinueWith(task => socket.Dispose());
        }
    }
}
