/*
 * Carries ladder PvP traffic over one PVPSocket: Connect picks the test or normal URL, opens it
 * and routes socket events to one handler. Every connect event rebinds the pvp_result listener,
 * polls from message id 0 and raises reconnect, while incoming results and acknowledgements go to
 * the public delegates, which callers assign beforehand. Outgoing commands share one JSON envelope
 * with event name, encoded params, ids, channel and current combat data; reconnect attempts that
 * leave the socket closed past a timeout end in Disconnect and reconnectOut.
 */
using System.Collections.Generic;
using FullSerializer;

public class LadderMessageResult : Model
{
    public string eventName { get; set; }
    public int code { get; set; }
    public string message { get; set; }
    public string data { get; set; }
}

public class CombatLadderMessage
{
    #region [ delegate ]

    public delegate void OnPvpResultMessageDelegate(fsData data);

    public delegate void OnAckResultMessageDelegate(string data);

    public delegate void OnResultMessageEvent(LadderResultMessageEvent type);

    #endregion

    private const string MESSAGE_NAME_PVP = "pvp";
    private const string MESSAGE_NAME_PVP_RESULT = "pvp_result";

    private readonly PVPSocket _pvpSocket;

    public OnPvpResultMessageDelegate OnPvpResultMessage;

    public OnAckResultMessageDelegate OnAckResultMessage;

    public OnResultMessageEvent ResultMessageEvent;
    
    public CombatLadderMessage()
    {
        _pvpSocket = new PVPSocket();
    }

    public void Connect()
    {
        // LadderUtils.PRETEST selects the pvpTestSocket entry instead of pvpSocket; a missing or
        // empty URL throws before any socket call.
        var url = LadderUtils.PRETEST ? GameData.initialBean.GetUrl("pvpTestSocket") : GameData.initialBean.GetUrl("pvpSocket");
        if (string.IsNullOrEmpty(url))
        {
            throw new System.Exception("PVPSocketUrl not found in InitialBean.urls.");
        }

        _pvpSocket.Connect(url);
        _pvpSocket.OnSocketEvent(OnSocketEventHandler);
    }

    public void Disconnect()
    {
        _pvpSocket.Close();
    }

    private long disConnectTime = 0;

    private void OnSocketEventHandler(string eventName, object data)
    {
        if (eventName == "connect")
        {
            Log.Debug("PVPSocket has connected.");
            // Off then On runs on every connect event, including reconnections, so the pvp_result
            // handler is bound afresh each time.
            _pvpSocket.Off(MESSAGE_NAME_PVP_RESULT);
            _pvpSocket.On(MESSAGE_NAME_PVP_RESULT, OnPvpMessageResult);
            Polling(LadderUtils.ACTOR_ID, LadderUtils.GAME_ID, 0);

            ResultMessageEvent.Invoke(LadderResultMessageEvent.reconnect);
        }
        else if (eventName == "disconnect")
        {
        }
        else if (eventName == "reconnect")
        {
        }
        else if (eventName == "reconnecting")
        {
        }
        else if (eventName == "reconnect_attempt")
        {
            // disConnectTime acts as a pending-timer marker: while it is non-zero, further
            // reconnect_attempt events are ignored, so one timeout runs at a time.
            if (disConnectTime != 0)
            {
                return;
            }
            // When the timeout fires it clears the marker; if the socket is still not open it is
            // closed and reconnectOut raised, otherwise nothing else happens.
            disConnectTime = Utils.SetTimeout(() =>
             {
                 disConnectTime = 0;
                 if (!_pvpSocket.IsOpen)
                 {
                     Disconnect();
                     ResultMessageEvent.Invoke(LadderResultMessageEvent.reconnectOut);
                 }
             }, 5, true);
        }
        else if (eventName == "error")
        {
        }
    }

    private void OnPvpMessageResult(string eventName, fsData result)
    {
        Log.Debug("<color=yellow>OnPvpMessageResult:</color>", eventName, result);
        OnPvpResultMessage.Invoke(result);
    }
    
    private void OnAckMessageResult(string ack)
    {
        Log.Debug("<color=yellow>OnAckMessageResult:</color>", ack);
        OnAckResultMessage.Invoke(ack);
    }

    /// <summary>
    /// Unlike combat commands, a poll carries no ack key and passes no callback, so nothing reaches
    /// OnAckResultMessage.
    /// </summary>
    public void Polling(long actorId, long gameId, int msgId)
    {
        var args = new Dictionary<string, string>
        {
            { "actorId", actorId.ToString() },
            { "gameId", gameId.ToString() },
            { "msgId", msgId.ToString() }
        };

        var data = new Dictionary<string, string>
        {
            { "eventName", "poll" },
            { "params", JSON.Encode(args) },
            { "gameId", gameId.ToString() },
            { "playerId", actorId.ToString() },
            { "channel", GameConfig.Channel.name },
            { "data", JSON.Encode(LadderUtils.combatGame.data) }
        };

        Log.Debug("<color=yellow>Polling...</color>", actorId, gameId, msgId);
        _pvpSocket.SendMessage(MESSAGE_NAME_PVP, JSON.Encode(data));
    }

    /// <summary>
    /// Shared by every command: cmd, actorId and gameId are merged with the command's own args
    /// through Utils.ConcatDictionary and encoded as params, while the envelope repeats gameId and
    /// the actor id as playerId. The send's reply goes to OnAckMessageResult.
    /// </summary>
    private void SendCombatMessage(string cmd, long actorId, long gameId, Dictionary<string, string> args, string ack)
    {
        var _args = new Dictionary<string, string>
        {
            { "cmd", cmd },
            { "actorId", actorId.ToString() },
            { "gameId", gameId.ToString() }
        };

        args = Utils.ConcatDictionary(_args, args);

        var data = new Dictionary<string, string>
        {
            { "eventName", cmd },
            { "params", JSON.Encode(args) },
            { "gameId", gameId.ToString() },
            { "playerId", actorId.ToString() },
            { "ack", ack },
            { "channel", GameConfig.Channel.name },
            { "data", JSON.Encode(LadderUtils.combatGame.data) }
        };

        Log.Debug("<color=yellow>SendCombatMessage:</color>", cmd, JSON.Encode(data));
        _pvpSocket.SendMessage(MESSAGE_NAME_PVP, JSON.Encode(data), OnAckMessageResult);
    }

    public void SendAction(long actorId, long gameId, CombatPvpUserActionDataVO action, string ack)
    {
        var cmd = "act";
        var args = new Dictionary<string, string>
        {
            { "action", JSON.Encode(action) }
        };

        SendCombatMessage(cmd, actorId, gameId, args, ack);
    }

    public void SendEmotion(long actorId, long gameId, string data)
    {
        var cmd = "emotion";
        var args = new Dictionary<string, string>
        {
            { "data", data }
        };

        // Emotion, deduce and surrender pass an empty ack string; only SendAction forwards a
        // caller-supplied ack.
        SendCombatMessage(cmd, actorId, gameId, args, string.Empty);
    }

    public void Deduce(long actorId, long gameId, string dataStr,string md5)
    {
        var cmd = "deduce";
        var args = new Dictionary<string, string>
        {
            { "data", dataStr },
            { "md5",  md5}
        };

        SendCombatMessage(cmd, actorId, gameId, args, string.Empty);
    }

    public void Surrender(long actorId, long gameId)
    {
        var cmd = "surrender";
        // With empty args, the merged params hold just cmd, actorId and gameId.
        var args = new Dictionary<string, string>();

        SendCombatMessage(cmd, actorId, gameId, args, string.Empty);
    }
}
