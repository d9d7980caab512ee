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
        PlayerPrefs.SetString("game_actorId", "99999");

        Assert.True(GameSession.RunLogin(() => GameUtil.BackToMainLoading(true), () => PlayerPrefs.GetString("game_actorId") == "10001"));
        Assert.Equal(10001, GameData.actor.id);
    }

    [Fact]
    public void TheProfilesLogOutReturnsToLoadingAndTheGuestLogsInAgain()
    {
        Host.RunUntil(() => !GameSession.Shown<HUDView>(), 300);
        APIGame.viewManager.PopViewUntil<MainCityView>();
        string token = PlayerPrefs.GetString("game_token");
        GameObject heroInfo = GameSession.Field<Button>(APIGame.viewManager.GetView<MainCityView>(), "_heroInfo").gameObject;
        UIEventTrigger.Get(heroInfo).onClick(heroInfo);
        Assert.True(Host.RunUntil(() => GameSession.Shown<PlayerInfoView>()));
        Component logout = GameSession.Field<Component>(APIGame.viewManager.GetView<PlayerInfoView>(), "bt_logout");
        UIEventTriggerInScrollRect.Get(logout.gameObject).onClick(logout.gameObject);

        // Signed out, the player chooses how to sign in again: as a guest, the login chain runs again from loading.
        Assert.True(Host.RunUntil(() => GameSession.Shown<ChooseSignInView>()));
        Button guest = GameSession.Field<Button>(APIGame.viewManager.GetView<ChooseSignInView>(), "_guestBtn");
        Assert.False(GameSession.Shown<MainLoadingView>());
        Assert.True(GameSession.RunLogin(() =>
        {
            UIEventTrigger.Get(guest.gameObject).onClick(guest.gameObject);
            Assert.True(Host.RunUntil(() => GameSession.Shown<MainLoadingView>()));
        }, () => !GameSession.Shown<MainLoadingView>()));
        Assert.Equal(10001, GameData.actor.id);
        Assert.NotEqual(token, PlayerPrefs.GetString("game_token"));
        Host.RunUntil(() => !GameSession.Shown<HUDView>(), 300);
        APIGame.viewManager.PopViewUntil<MainCityView>();
    }
}
