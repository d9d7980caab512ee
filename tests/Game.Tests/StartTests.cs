using UnityEngine;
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

        GameUtil.BackToMainLoading(true);

        Assert.True(GameSession.RunUntilMainCity(() => PlayerPrefs.GetString("game_actorId") == "10001"));
        Assert.Equal(10001, GameData.actor.id);
    }
}
