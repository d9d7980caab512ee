// Stand-in for the game's real-time PvP server: a small socket.io endpoint (Engine.IO v4 over WebSocket) on the same listener.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    // One connection: the open packet, the namespace's connect, events "42[…]" answered by Commands.PvpMessage (its
    // acknowledgement "43n[…]" and the messages it pushes as "pvp_result"), and the pings that keep it alive.
    internal class PvpSocketConnection
    {
        private readonly HttpListenerContext _context;
        private readonly WebSocket _socket;
        private readonly Commands _commands;
        private readonly object _lock;
        private readonly SemaphoreSlim _sending = new SemaphoreSlim(1, 1);
        private string _namespace = string.Empty;

        private PvpSocketConnection(HttpListenerContext context, WebSocket socket, Commands commands, object gate)
        {
            _context = context;
            _socket = socket;
            _commands = commands;
            _lock = gate;
        }

        public static async Task Run(HttpListenerContext context, Commands commands, object gate, List<PvpSocketConnection> open)
        {
            WebSocket socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
            var connection = new PvpSocketConnection(context, socket, commands, gate);
            lock (open)
            {
                open.Add(connection);
            }
            try
            {
                await connection.Serve();
            }
            catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException || e is OperationCanceledException)
            {
            }
            finally
            {
                lock (open)
                {
                    open.Remove(connection);
                }
                socket.Dispose();
            }
        }

        // The server drops the connection (the channel is lost for the client).
        public void Drop()
        {
            _socket.Abort();
            _context.Response.Abort();
        }

        // A push of the message channel: the event "42<nsp>[name, data]" when this connection is of its namespace.
        public void Push(string nsp, string eventName, JToken data)
        {
            if (_namespace == nsp)
            {
                _ = Send("42" + nsp + new JArray(eventName, data).ToString(Formatting.None));
            }
        }

        private async Task Serve()
        {
            // The open packet announces pingTimeout and maxPayload, but this stub enforces
            // neither: a client that stops answering the pings, or sends a longer message, is not
            // dropped, unlike an Engine.IO v4 server, which closes such a connection.
            await Send("0" + new JObject { ["sid"] = Guid.NewGuid().ToString("N"), ["upgrades"] = new JArray(), ["pingInterval"] = 5000, ["pingTimeout"] = 20000, ["maxPayload"] = 1000000 }.ToString(Formatting.None));
            _ = Task.Run(async () =>
            {
                while (_socket.State == WebSocketState.Open)
                {
                    await Task.Delay(5000);
                    await Send("2").ContinueWith(sent => sent.Exception);
                }
            });
            var buffer = new byte[65536];
            while (_socket.State == WebSocketState.Open)
            {
                var text = new StringBuilder();
                WebSocketReceiveResult received;
                do
                {
                    received = await _socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (received.MessageType == WebSocketMessageType.Close)
                    {
                        return;
                    }
                    text.Append(Encoding.UTF8.GetString(buffer, 0, received.Count));
                }
                while (!received.EndOfMessage);
                await Receive(text.ToString());
            }
        }

        // An Engine.IO packet: 2 ping, 4 a socket.io packet (0 connect, 1 disconnect, 2 event with an optional ack id).
        private async Task Receive(string packet)
        {
            if (packet == "2")
            {
                await Send("3");
                return;
            }
            if (packet.Length < 2 || packet[0] != '4')
            {
                return;
            }
            string body = packet.Substring(2);
            string nsp = string.Empty;
            if (body.StartsWith("/", StringComparison.Ordinal))
            {
                int comma = body.IndexOf(',');
                nsp = (comma < 0 ? body : body.Substring(0, comma)) + ",";
                body = comma < 0 ? string.Empty : body.Substring(comma + 1);
            }
            if (packet[1] == '0')
            {
                _namespace = nsp;
                await Send("40" + nsp + new JObject { ["sid"] = Guid.NewGuid().ToString("N") }.ToString(Formatting.None));
                return;
            }
            // A namespace disconnect ("41") is ignored here, so _namespace stays set and pushes
            // still reach the connection, unlike socket.io, which takes the socket out of that
            // namespace.
            if (packet[1] != '2')
            {
                return;
            }
            int open = body.IndexOf('[');
            string ackId = body.Substring(0, open);
            JArray args = JArray.Parse(body.Substring(open));
            var pushed = new List<JObject>();
            JToken ack;
            lock (_lock)
            {
                ack = _commands.PvpMessage((string)args[0], args.Count > 1 ? args[1] : null, pushed.Add);
            }
            if (ackId.Length > 0)
            {
                await Send("43" + nsp + ackId + new JArray(ack ?? string.Empty).ToString(Formatting.None));
            }
            foreach (JObject message in pushed)
            {
                await Send("42" + nsp + new JArray("pvp_result", message).ToString(Formatting.None));
            }
        }

        private async Task Send(string text)
        {
            await _sending.WaitAsync();
            try
            {
                if (_socket.State == WebSocketState.Open)
                {
                    await _socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None);
                }
            }
            finally
            {
                _sending.Release();
            }
        }
    }
}
