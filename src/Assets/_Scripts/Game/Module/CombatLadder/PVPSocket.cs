using System;
using System.Collections.Generic;
using FullSerializer;

/// <summary>
/// The real-time channel of ranked-ladder combat (socket.io in the game): its connection state, the handler of the
/// connection events ("connect", "disconnect", "reconnect", "reconnecting", "reconnect_attempt", "error"), the handlers
/// of the server's messages by name, and the messages waiting to be sent with their acknowledgement handlers.
/// No transport is attached yet (it would be the SocketIOClient package): until one is, the channel stays closed and
/// the messages wait.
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
        _pendingMessages.Add(new PendingMessage { eventName = eventName, data = data, ack = ack });
    }

    public void Close()
    {
        _isOpen = false;
        _url = null;
        _socketEventHandler = null;
        _messageHandlers.Clear();
        _pendingMessages.Clear();
    }
}
