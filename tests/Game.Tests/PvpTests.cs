using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 20, 21, 22, 28: player against player (ranked ladder, arena, mine arena, replays and the video wall), each
// started as the player starts it; the ladder up to the start of its battle (the battle itself is job 7's).
[Collection("game")]
public class PvpTests
{
    private readonly BootedGame _game;

    public PvpTests(BootedGame game)
    {
        _game = game;
        Assert.True(_game.InMainCity);
        Host.RunUntil(() => !GameSession.Shown<HUDView>(), 300);
        APIGame.viewManager.PopViewUntil<MainCityView>();
        Host.RunUntil(() => false, 5);
    }

    private static void Click(Component button)
    {
        UIEventTrigger.Get(button.gameObject).onClick(button.gameObject);
    }

    private static string ToastAfter(System.Action action)
    {
        Host.RunUntil(() => !GameSession.Shown<Toast>(), 300);
        action();
        Assert.True(Host.RunUntil(() => GameSession.Shown<Toast>(), 300));
        return GameSession.Field<UIText>(APIGame.viewManager.GetView<Toast>(), "_text").text;
    }

    private static void BackToMainCity()
    {
        Host.RunUntil(() => !GameSession.Shown<HUDView>(), 300);
        APIGame.viewManager.PopViewUntil<MainCityView>();
        Assert.True(GameSession.RunUntilMainCity());
    }

    // The formation screen as the player uses it: the first heroes of the list are placed, then the start button.
    private static void PlaceHeroesAndStart(int count)
    {
        Assert.True(Host.RunUntil(() => GameSession.Shown<FormationView>()));
        FormationView formation = APIGame.viewManager.GetView<FormationView>();
        Assert.True(Host.RunUntil(() => formation.GetComponentsInChildren<FormationHeroItem>().Count(i => i.heroCardVo != null) >= count));
        foreach (FormationHeroItem hero in formation.GetComponentsInChildren<FormationHeroItem>().Where(i => i.heroCardVo != null).Take(count))
        {
            UIEventTriggerInScrollRect.Get(hero.gameObject).onClick(hero.gameObject);
        }
        Click(GameSession.Field<UIButton>(formation, "_startButton"));
    }

    [Fact]
    public void TheLadderShowsItsDashboardAndAMatchIsMadeUpToTheBattle()
    {
        Assert.True(GameData.actor.level >= 3);
        Click(GameSession.Field<UIButton>(APIGame.viewManager.GetView<MainCityView>(), "_arena"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<LadderActivatedView>()));
        LadderActivatedView ladder = APIGame.viewManager.GetView<LadderActivatedView>();
        Assert.Equal(450, GameData.initialBean.pvpDashboard.score);
        Assert.Equal("450", GameSession.Field<UIText>(ladder, "_scoreText").text);
        Assert.EndsWith("12", GameSession.Field<UIText>(ladder, "_rankingText").text);

        // No saved ladder team of three: the battle button warns, then opens the formation; its start saves the team.
        Click(GameSession.Field<UIButton>(ladder, "_battleBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<SmallWindowView>()));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<SmallWindowView>(), "_okBtn"));
        PlaceHeroesAndStart(3);
        Assert.Equal(3, APIGame.viewModelManager.ladderActivatedViewModel.GetFormationData().Count);

        // The saved team is matched at once: the server opens the game and, after the search, the battle's loading starts.
        Assert.True(Host.RunUntil(() => GameSession.Shown<LadderWaitView>()));
        Assert.True(Host.RunUntil(() => GameSession.Shown<LoadingView>()));
        Assert.NotNull(LadderUtils.combatGame);
        Assert.Equal("Rival", LadderUtils.defender.name);

        // The server starts the battle of the game (the battle itself is job 7's); the test leaves it at its start.
        Assert.True(Host.RunUntil(() => LadderUtils.startCallBack));
        APIGame.viewManager.HideView<CombatView>();
        APIGame.viewManager.StashPop();
        BackToMainCity();
    }

    // The arena has no dashboard call of its own in this game: its dashboard comes with the notice its models send.
    private static void OpenArena()
    {
        ActorArenaDashboard arena = JSON.Decode<ActorArenaDashboard>(System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "data", "seed.j.json")).Split("\"arenaDashboard\": ")[1].Split("\n    },\n    \"arenaRivals\"")[0] + "\n    }");
        APIGame.moduleManager.DispaterEventToModule("ArenaModule", "ArenaModule_show", null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ArenaMainView>()));
        arena.Notify(ActorArenaDashboard.ARENA_DASHBOARD_CHANGED, arena);
        Host.RunUntil(() => false, 5);
    }

    [Fact]
    public void TheArenaRefusesAChallengeWithNoTicketsLeftAndABoughtTicketAllowsIt()
    {
        OpenArena();
        ArenaMainView view = APIGame.viewManager.GetView<ArenaMainView>();
        Assert.Equal("40", GameSession.Field<UIText>(view, "_rankingNumText").text);
        Assert.Equal("Challenges left: 0", GameSession.Field<UIText>(view, "_challengesText").text);

        // Rivals come from the server.
        Click(GameSession.Field<Button>(view, "_refreshBtn"));
        GameObject list = GameSession.Field<GameObject>(view, "_challengerList");
        Assert.True(Host.RunUntil(() => list.GetComponentsInChildren<ArenaTargetCard>().Length == 3));
        ArenaTargetCard target = list.GetComponentsInChildren<ArenaTargetCard>()[0];

        // All of today's challenges are spent: the challenge is refused and no formation opens.
        Assert.Equal("No challenges left today.", ToastAfter(() => Click(GameSession.Field<Button>(target, "attackBtn"))));
        Assert.False(GameSession.Shown<FormationView>());

        // A ticket is bought with crystals.
        long crystal = GameData.actor.GetMoney(92).amount;
        Click(GameSession.Field<Button>(view, "_plusBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<SmallWindowView>()));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<SmallWindowView>(), "_okBtn"));
        Assert.True(Host.RunUntil(() => GameData.actor.dailyValue.arenaTicketPurchaseCount == 1));
        Assert.Equal(crystal - 10, GameData.actor.GetMoney(92).amount);
        Assert.Equal("Challenges left: 1", GameSession.Field<UIText>(view, "_challengesText").text);

        // With a ticket the challenge opens the formation.
        Host.RunUntil(() => !GameSession.Shown<Toast>(), 300);
        Click(GameSession.Field<Button>(target, "attackBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<FormationView>()));
        BackToMainCity();
    }

    [Fact]
    public void TheMineShowsItsStateFloorsAndDefenceHistory()
    {
        Assert.True(GameData.actor.level >= 10);
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<MainCityView>(), "_mineMainButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MineArenaView>()));
        Assert.True(Host.RunUntil(() => APIGame.viewModelManager.mineArenaViewModel.dashboard != null));
        Assert.Equal(3, APIGame.viewModelManager.mineArenaViewModel.dashboard.actorState.floor);
        MineArenaView mine = APIGame.viewManager.GetView<MineArenaView>();

        Click(GameSession.Field<UIButton>(mine, "_lookMineListButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MineListView>()));
        APIGame.viewManager.PopViewUntil<MineArenaView>();

        Click(GameSession.Field<UIButton>(mine, "_historyButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MineHistoryView>()));
        Assert.Single(APIGame.viewModelManager.mineArenaViewModel.mineHisTory.combatRecords);
        BackToMainCity();
    }

    [Fact]
    public void TheVideoWallListsReplaysAndALikeIsCounted()
    {
        APIGame.viewModelManager.tvideoWallViewModel.OpenTvideoWall();
        Assert.True(Host.RunUntil(() => GameSession.Shown<TvideoWallView>()));
        TvideoWallView wall = APIGame.viewManager.GetView<TvideoWallView>();
        System.Func<TvideoItem[]> rows = () => wall.GetComponentsInChildren<TvideoItem>().Where(i => GameSession.Field<ReplayInfoVO>(i, "_replayVo") != null).ToArray();
        Assert.True(Host.RunUntil(() => rows().Length == 1));
        TvideoItem item = rows()[0];
        Assert.Equal("3", GameSession.Field<UIText>(item, "_stateText").text);
        Assert.Equal("Rival", GameSession.Field<UIText>(item, "_nameText").text);

        Click(GameSession.Field<Button>(item, "_leftBtn"));
        Assert.True(Host.RunUntil(() => rows().Any(i => GameSession.Field<UIText>(i, "_stateText").text == "4")));
        Assert.True(APIGame.viewModelManager.tvideoWallViewModel.GetReplayVo(5001).liked);
        BackToMainCity();
    }
}
