using System;
using UnityEngine;

// Starts the game's server stand-in on 127.0.0.1 (port from the command line, default 5080), points the game at it
// through GAME_SERVER_URL, boots the game as the Unity player would and runs frames until the main city is open.
public static class Program
{
    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        var server = GameServer.Server.Start(port);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        Host.Boot();
        bool inCity = Host.RunUntil(() => APIGame.viewManager != null && APIGame.viewManager.GetView<MainCityView>() != null, 6000);
        Debug.Log(inCity ? "Main city open: " + GameData.actor.name : "The main city did not open.");
        server.Stop();
        return inCity ? 0 : 1;
    }
}
