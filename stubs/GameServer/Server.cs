// Stand-in for the game's servers: the HTTP listener on 127.0.0.1 that routes each form POST to the master, user, announce, resource or game server.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server
    {
        private readonly HttpListener _listener;
        private readonly Commands _commands;
        private readonly object _lock = new object();
        private readonly Task _loop;
        private readonly System.Collections.Generic.List<PvpSocketConnection> _pvpSockets = new System.Collections.Generic.List<PvpSocketConnection>();

        // The base URL B of every server, e.g. http://127.0.0.1:5080 (no trailing slash).
        public string Url { get; private set; }

        private Server(int port, string dataFolder)
        {
            Url = "http://127.0.0.1:" + port;
            PlayerState state = PlayerState.Load(dataFolder, Commands.Now());
            _commands = new Commands(state, Url);
            _commands.PushMessage = PushMessage;
            _listener = new HttpListener();
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            _loop = Task.Run(Listen);
        }

        // Starts the servers on 127.0.0.1:port (0: a free port), with a player seeded from data/ beside the program.
        public static Server Start(int port)
        {
            if (port == 0)
            {
                port = FreePort();
            }
            return new Server(port, Path.Combine(AppContext.BaseDirectory, "data"));
        }

        public void Stop()
        {
            _listener.Stop();
            _listener.Close();
            try
            {
                _loop.Wait(TimeSpan.FromSeconds(5));
            }
            catch (AggregateException)
            {
            }
        }

        // The real-time channel is lost: the server drops every open socket (the clients may connect again).
        public void DropPvpSockets()
        {
            lock (_pvpSockets)
            {
                _pvpSockets.ForEach(socket => socket.Drop());
            }
        }

        // The message channel's pushes go to the sockets open on its namespace (InitialBean's messageSocket url, /socket).
        private void PushMessage(string eventName, JObject data)
        {
            lock (_pvpSockets)
            {
                _pvpSockets.ForEach(socket => socket.Push("/socket,", eventName, data));
            }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            try
            {
                if (request.IsWebSocketRequest)
                {
                    PvpSocketConnection.Run(context, _commands, _lock, _pvpSockets).Wait();
                    return;
                }
                if (request.HttpMethod != "POST")
                {
                    // URL speed probes and plain checks: the server is there.
                    Reply(context, 200, "text/plain", "ok");
                    return;
                }
                string server = ServerOf(path);
                if (server == null)
                {
                    Reply(context, 404, "text/plain", "no server at " + path);
                    return;
                }
                NameValueCollection fields = ReadFields(request);
                if (server == "mbroker")
                {
                    // the message broker's long poll waits for messages: answered outside the lock
                    Reply(context, 200, "application/json", _commands.PollMessages(path, fields).ToString(Formatting.None));
                    return;
                }
                JToken body;
                string outcome;
                lock (_lock)
                {
                    try
                    {
                        body = _commands.Answer(server, fields);
                        outcome = "ok";
                    }
                    catch (ServerError e)
                    {
                        body = new JObject
                        {
                            ["error"] = new JObject { ["errorCode"] = e.Code, ["errorMessage"] = e.Message },
                        };
                        outcome = "error " + e.Code + " " + e.Message;
                    }
                }
                Console.WriteLine("[GameServer] POST {0} cmd={1}: {2}", path, fields["cmd"], outcome);
                Reply(context, 200, "application/json", body.ToString(Formatting.None));
            }
            catch (Exception e)
            {
                Console.WriteLine("[GameServer] {0} {1} failed: {2}", request.HttpMethod, path, e);
                try
                {
                    Reply(context, 500, "text/plain", e.Message);
                }
                catch (Exception)
                {
                }
            }
        }

        // The server a path belongs to: B/master, B/user, B/announce, B/resource, B/session/auth; every other path is the game server
        // (B/session/jsoncontr, and the service URLs of InitialBean.urls).
        private static string ServerOf(string path)
        {
            switch (path)
            {
                case "/master":
                    return "master";
                case "/user":
                    return "user";
                case "/announce":
                    return "announce";
                case "/session/auth":
                    return "auth";
                case "":
                    return null;
            }
            if (path.StartsWith("/mbroker/", StringComparison.Ordinal))
            {
                return "mbroker";
            }
            if (path == "/resource" || path.StartsWith("/resource/", StringComparison.Ordinal))
            {
                return "resource";
            }
            return "game";
        }

        // The form fields of the body, with the query's fields (e.g. ?actorId=) where the form has none.
        private static NameValueCollection ReadFields(HttpListenerRequest request)
        {
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            NameValueCollection fields = HttpUtility.ParseQueryString(body);
            NameValueCollection query = HttpUtility.ParseQueryString(request.Url.Query);
            foreach (string key in query.AllKeys)
            {
                if (key != null && fields[key] == null)
                {
                    fields[key] = query[key];
                }
            }
            return fields;
        }

        private static void Reply(HttpListenerContext context, int status, string contentType, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Close();
        }
    }
}
