using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 1-3: the start, the login chain and the main city with its header.
[Collection("game")]
public class StartTests
{
    private readonly BootedGame _game;

    public StartTests(BootedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TheStartEndsInTheMainCityWithTheSeededPlayer()
    {
        Assert.True(_game.InMainCity);
        Assert.Equal("Tester", _game.PlayerAtStart);
        Assert.Equal("5000", _game.GoldShownAtStart);
        Assert.Equal("300", _game.CrystalShownAtStart);
        Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("game_token")));
    }

    [Fact]
    public void ASavedLoginOfAnUnknownActorIsRefusedAndTheMasterLoginRunsAgain()
    {
        Assert.True(_game.InMainCity);
        // The saved actor is one the server does not know; the login has to fall back to the
        // master login, which saves 10001 again.
        PlayerPrefs.SetString("game_actorId", "99999");

        Assert.True(GameSession.RunLogin(() => GameUtil.BackToMainLoading(true), () => PlayerPrefs.GetString("game_actorId") == "10001"));
        Assert.Equal(10001, GameData.actor.id);
    }

    [Fact]
    public void TheProfilesLogOutReturnsToLoadingWhoseHelpOpensAndTheGuestLogsInAgain()
    {
        string token = PlayerPrefs.GetString("game_token");
        // Signed out, the player chooses how to sign in again: as a guest, the login chain runs again from loading,
        // whose help opens its section of the help desk though the player's data is cleared.
        Assert.True(LogOutAndSignIn("_guestBtn", () => !GameSession.Shown<MainLoadingView>(), () =>
        {
            Component help = APIGame.viewManager.GetView<MainLoadingView>().GetComponent<UIComponents>().buttons[0];
            UIEventTrigger.Get(help.gameObject).onClick(help.gameObject);
            Assert.Equal("onShowFAQSectionClick", HelpshiftExampleScript.Instance.LastCall);
            Assert.Equal(Shift.SDKReributions, HelpshiftExampleScript.Instance.LastCallArguments[0]);
        }));
        Assert.Equal(10001, GameData.actor.id);
        // Signing in again as the guest saves a new token.
        Assert.NotEqual(token, PlayerPrefs.GetString("game_token"));
        // The next test starts from the main city with no popups open.
        CloseEntryPopups();
    }

    [Fact]
    public void ANewGuestIsANewPlayerWhoseTutorialStartsAndTheDevicesGuestStaysTheSeededPlayer()
    {
        // The guest of a device the server has not seen: a new actor, nameless, at the tutorial's first step.
        SignInAsNewGuest(() => GameSession.Shown<TalkView>());
        Assert.NotEqual(10001, GameData.actor.id);
        Assert.True(GameData.msInitData.newPlayer && GameData.msInitData.gameUser.guest && GameData.actor.noname);
        Assert.Equal(1, GameData.actor.level);
        Assert.Equal(0, GameData.actor.actorStatus.guideIndex);
        GameObject talk = GameObject.Find("TalkPanel/images0");
        // The talk is tapped only once the guide has tagged it as clickable.
        Assert.True(Host.RunUntil(() => talk.tag == GuideManager.CLICK_TAG));
        ChessEventTests.Tap(talk);
        Assert.True(Host.RunUntil(() => GameSession.Shown<IntroView>()));
        Assert.Equal(1, GameData.actor.actorStatus.guideIndex);

        // This device's guest is the seeded player still.
        SignInAsSeededPlayer();
        Assert.False(GameData.msInitData.newPlayer);
    }

    [Fact]
    public void AGuestIsBoundThroughTheProfileAndSignsInAgainWithTheAccountWhichAnotherGuestIsAskedToSwitchTo()
    {
        // A new account on each run, so no player is bound to it before this test binds one.
        UnityPlayerActivity.SignInAccount = "g-" + System.Guid.NewGuid().ToString("N");
        SignInAsNewGuest();
        long bound = GameData.actor.id;
        Component bind = OpenProfile("_bindButton");
        Assert.True(bind.GetComponent<Selectable>().interactable);
        UIEventTriggerInScrollRect.Get(bind.gameObject).onClick(bind.gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<SmallWindowView>()));
        // The question says what its OK does: bind this game to the account signed in.
        Assert.Equal("Bind this game to the account Stand-in Account?", GameSession.Field<IconText>(APIGame.viewManager.GetView<SmallWindowView>(), "_content").text);
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<SmallWindowView>(), "_okBtn"));
        Assert.True(Host.RunUntil(() => !GameData.msInitData.gameUser.guest));
        Assert.Equal(UnityPlayerActivity.SignInAccount, GameData.msInitData.gameUser.userId);
        // Once the guest is bound, the profile's bind button turns off.
        Assert.True(Host.RunUntil(() => !bind.GetComponent<Selectable>().interactable));

        // Signed out, the player signs in with that account (the sign-in screen's Google choice): the bound player.
        Assert.True(LogOutAndSignIn("_googleBtn", () => GameData.actor.id == bound));
        Assert.False(GameData.msInitData.gameUser.guest);

        // Another guest binding that account is asked to switch to its player; confirmed, the game enters it.
        SignInAsNewGuest();
        Assert.NotEqual(bound, GameData.actor.id);
        bind = OpenProfile("_bindButton");
        UIEventTriggerInScrollRect.Get(bind.gameObject).onClick(bind.gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<SmallWindowView>()));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<SmallWindowView>(), "_okBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<ChangeAccountView>()));
        // Until the switch is confirmed, the player is still the guest.
        Assert.True(GameData.msInitData.gameUser.guest);
        Assert.True(GameSession.RunLogin(() => Click(APIGame.viewManager.GetView<ChangeAccountView>().GetComponent<UIComponents>().buttons[0]),
            () => GameData.actor.id == bound));
        // The tests of the "game" collection share one booted game, so the seeded player is signed
        // in again for the tests that follow.
        SignInAsSeededPlayer();
    }

    private static void Click(Component button)
    {
        UIEventTrigger.Get(button.gameObject).onClick(button.gameObject);
    }

    // The entry's popups (the producer notice, the bind prompt, a new player's talk) closed as the player closes them.
    private static void CloseEntryPopups()
    {
        // The result is ignored: a HUD that is still shown after 300 does not fail the test, and
        // the pop below closes what is left above the city.
        Host.RunUntil(() => !GameSession.Shown<HUDView>(), 300);
        APIGame.viewManager.PopViewUntil<MainCityView>();
        // The condition never holds, so this always runs to its limit of 5 and lets the city
        // settle before the next step; the false it returns is ignored.
        Host.RunUntil(() => false, 5);
    }

    // The main city's profile, open: its widget of that name.
    private static Component OpenProfile(string widget)
    {
        CloseEntryPopups();
        GameObject heroInfo = GameSession.Field<Button>(APIGame.viewManager.GetView<MainCityView>(), "_heroInfo").gameObject;
        UIEventTrigger.Get(heroInfo).onClick(heroInfo);
        Assert.True(Host.RunUntil(() => GameSession.Shown<PlayerInfoView>()));
        return GameSession.Field<Component>(APIGame.viewManager.GetView<PlayerInfoView>(), widget);
    }

    // The profile's log-out; on the sign-in screen the way chosen (its button of that name): the login chain runs again
    // from loading (atLoading is done there) into the main city (and until, when given).
    internal static bool LogOutAndSignIn(string way, System.Func<bool> until = null, System.Action atLoading = null)
    {
        Component logout = OpenProfile("bt_logout");
        UIEventTriggerInScrollRect.Get(logout.gameObject).onClick(logout.gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ChooseSignInView>()));
        Button button = GameSession.Field<Button>(APIGame.viewManager.GetView<ChooseSignInView>(), way);
        // Loading must be absent before the click, so the wait below proves that the click itself
        // opened it.
        Assert.False(GameSession.Shown<MainLoadingView>());
        return GameSession.RunLogin(() =>
        {
            Click(button);
            Assert.True(Host.RunUntil(() => GameSession.Shown<MainLoadingView>()));
            if (atLoading != null)
            {
                atLoading();
            }
        }, until);
    }

    // The guest of another device, one the server has not seen: a new player, whose entry ends with the prompt to bind
    // the guest (the device stays the test's until the seeded player's is taken again).
    internal static void SignInAsNewGuest(System.Func<bool> until = null)
    {
        // A new device id on each call gives the server a device it has not seen, so the guest
        // signs in as a new player.
        System.Environment.SetEnvironmentVariable("UNITY_DEVICE_ID", System.Guid.NewGuid().ToString("N"));
        // The bind prompt and a new player are required besides the caller's condition.
        Assert.True(LogOutAndSignIn("_guestBtn", () => GameData.msInitData.newPlayer && GameSession.Shown<SmallWindowView>() && (until == null || until())));
    }

    // The guest of the stand-in's own device: the seeded player.
    internal static void SignInAsSeededPlayer()
    {
        // Removing the variable gives the device id back its default, whose guest is 10001.
        System.Environment.SetEnvironmentVariable("UNITY_DEVICE_ID", null);
        Assert.True(LogOutAndSignIn("_guestBtn", () => GameData.actor.id == 10001));
        CloseEntryPopups();
    }
}
