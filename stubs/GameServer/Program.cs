// Stand-in for the game's servers: the command line, `dotnet run --project stubs/GameServer -- <port>`; runs until Ctrl+C or a stop signal.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port) || port < 0 || port > 65535)
            {
                Console.Error.WriteLine("usage: GameServer <port>");
                return 2;
            }
            Server server = Server.Start(port);
            Console.WriteLine("[GameServer] listening on {0} (GAME_SERVER_URL={0})", server.Url);

            var stop = new ManualResetEventSlim(false);
            Action<PosixSignalContext> onSignal = context =>
            {
                context.Cancel = true;
                stop.Set();
            };
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal))
            {
                stop.Wait();
            }

            server.Stop();
            Console.WriteLine("[GameServer] stopped");
            return 0;
        }
    }
}
