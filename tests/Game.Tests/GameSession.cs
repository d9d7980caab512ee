using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One program for the whole test run, as a player has one: the server stand-in, then the boot that example/ does,
// run until the main city is open. The tests drive the booted program from there.
public sealed class BootedGame : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor's body, so the server is started and its Url
    /// is ready when the environment variable is set.
    /// </summary>
    public readonly GameServer.Server Server = GameServer.Server.Start(0);
    public readonly bool InMainCity;
    public readonly string PlayerAtStart;
    public readonly string GoldShownAtStart;
    public readonly string CrystalShownAtStart;

    public BootedGame()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url);
        InMainCity = GameSession.RunLogin(() =>
        {
            Host.Boot();
            // Boot runs until the login chain has set its final callback; RunLogin wraps that
            // callback and needs it in place.
            Host.RunUntil(() => LoginAsync.authOverCallBack != null);
        });
        // After a failed login the start values stay null; FrameworkTests asserts InMainCity
        // before any test runs.
        if (InMainCity)
        {
            PlayerAtStart = GameData.actor.name;
            HeaderView header = APIGame.viewManager.GetView<HeaderView>();
            GoldShownAtStart = GameSession.Field<UnityEngine.UI.Text>(header, "_goldLabel").text;
            CrystalShownAtStart = GameSession.Field<UnityEngine.UI.Text>(header, "_crystalLabel").text;
        }
    }

    public void Dispose()
    {
        Server.Stop();
    }
}

/// <summary>
/// Every class in the "game" collection shares the one BootedGame, and tests never run in parallel.
/// </summary>
[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<BootedGame>
{
}

public static class GameSession
{
    // Runs frames until the main city and its header are shown (and until, when given).
    public static bool RunUntilMainCity(Func<bool> until = null)
    {
        // At most 6000 frames for the main city, its header and the extra condition together.
        return Host.RunUntil(() => Shown<MainCityView>() && Shown<HeaderView>() && (until == null || until()), 6000);
    }

    // Runs the login that start begins until the game's login chain has ended (its last step, after the entry and the
    // account's check, calls LoginAsync.authOverCallBack) and the main city is shown (and until, when given).
    public static bool RunLogin(Action start, Func<bool> until = null)
    {
        start();
        // Start must leave authOverCallBack set, or invoking over at the chain's end throws.
        Action over = LoginAsync.authOverCallBack;
        bool ended = false;
        // The wrapper records the end and still calls the game's own callback.
        LoginAsync.authOverCallBack = () => { ended = true; over(); };
        bool done = RunUntilMainCity(() => ended && (until == null || until()));
        // The game's callback is put back, so a later login is not wrapped twice.
        LoginAsync.authOverCallBack = over;
        return done;
    }

    public static bool Shown<T>() where T : BaseView
    {
        // False, not an exception, while the view manager does not exist yet during boot.
        T view = APIGame.viewManager == null ? null : APIGame.viewManager.GetView<T>();
        return view != null && view.gameObject.activeInHierarchy;
    }

    // The server stand-in's state of the player logged in, which a test's own call edits (a membership, a role).
    public static object ServerState(BootedGame game)
    {
        return Field<object>(Field<object>(game.Server, "_commands"), "_state");
    }

    public static T Field<T>(object target, string name)
    {
        // Finds instance fields, public or not, declared on the target's runtime type; private
        // fields declared on a base class are not found. A wrong name leaves GetField null and
        // throws on GetValue.
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }
}
