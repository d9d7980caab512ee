using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 6, 14, 23, 24, 25: the story campaign, expeditions, endless war, tower and trial, training grounds.
[Collection("game")]
public class AdventureTests
{
    private readonly BootedGame _game;

    public AdventureTests(BootedGame game)
    {
        _game = game;
    }

    private static MainCityView City
    {
        get { return APIGame.viewManager.GetView<MainCityView>(); }
    }

    private static void Click(Component c)
    {
        UIEventTrigger.Get(c).onClick(c.gameObject);
    }

    private static void Click(GameObject go)
    {
        UIEventTrigger.Get(go).onClick(go);
    }

    private static void BackToCity()
    {
        APIGame.viewManager.PopViewUntil<MainCityView>();
        Assert.True(GameSession.RunUntilMainCity());
    }

    // The story's current chapter page: its title texts and its site icons.
    private static UIComponents ChapterPage(StoryView view)
    {
        return GameSession.Field<GameObject>(view, "CurrentChapter").GetComponent<UIComponents>();
    }

    [Fact]
    public void TheStoryShowsTheChapterItsSitesAndAStarChestOpensThroughTheServer()
    {
        Assert.True(_game.InMainCity);
        Click(GameSession.Field<UIButton>(City, "_adventure"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<StoryView>(), 600));
        StoryView story = APIGame.viewManager.GetView<StoryView>();
        UIComponents page = ChapterPage(story);
        Assert.Equal("Chapter", page.texts[0].text);
        Assert.Equal("1", page.texts[1].text);
        int[] sites = { 101, 102, 103, 104 };
        int stars = sites.Sum(id => Math.Max(0, GameData.actor.GetActorSite(id).status));
        Assert.StartsWith(stars + "/", GameSession.Field<UIText>(story, "_currentStarNumText").text);

        Click(page.objs[0]);
        Assert.True(Host.RunUntil(() => GameSession.Shown<StorySiteInfoView>(), 600));
        StorySiteInfoView info = APIGame.viewManager.GetView<StorySiteInfoView>();
        Assert.Equal("Stage 1-1", GameSession.Field<UIText>(info, "_stageText").text);
        Click(GameSession.Field<UIButton>(info, "_closeButton"));
        Assert.True(Host.RunUntil(() => !GameSession.Shown<StorySiteInfoView>(), 600));

        long gold = GameData.actor.money[91].amount;
        Click(GameSession.Field<ChapterChest>(story, "_chapterChestObj1"));
        Assert.True(Host.RunUntil(() => GameData.actor.money[91].amount > gold, 1200));
        Assert.False(GameData.actor.GetActorChapter(1, 1).campaignChests.ContainsKey(1));
        BackToCity();
    }

    [Fact]
    public void ASiteThatIsNotOpenYetIsRefused()
    {
        Assert.True(_game.InMainCity);
        Click(GameSession.Field<UIButton>(City, "_adventure"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<StoryView>(), 600));
        StoryView story = APIGame.viewManager.GetView<StoryView>();
        int locked = new[] { 101, 102, 103, 104 }.First(id => GameData.actor.GetActorSite(id).status == -1);
        Assert.True(Host.RunUntil(() => !GameSession.Shown<Toast>(), 1200));

        Click(ChapterPage(story).objs[locked - 101]);
        Assert.True(Host.RunUntil(() => GameSession.Shown<Toast>()
            && GameSession.Field<UIText>(APIGame.viewManager.GetView<Toast>(), "_text").text == "This stage is not open yet.", 100));
        Assert.False(GameSession.Shown<StorySiteInfoView>());
        BackToCity();
    }

    // The formation screen the battle buttons open: the first hero of its list joins the team and the start button
    // hands the formation on.
    private static void StartFromFormation()
    {
        Assert.True(Host.RunUntil(() => GameSession.Shown<FormationView>(), 600));
        FormationView formation = APIGame.viewManager.GetView<FormationView>();
        FormationHeroItem hero = null;
        Assert.True(Host.RunUntil(() => (hero = Array.Find(formation.GetComponentsInChildren<FormationHeroItem>(), h => h.heroCardVo != null)) != null, 600));
        UIEventTriggerInScrollRect.Get(hero.gameObject).onClick(hero.gameObject);
        Click(GameSession.Field<UIButton>(formation, "_startButton"));
    }

    [Fact]
    public void ExpeditionsListTheTasksAndACompletedOneIsCollected()
    {
        Assert.True(_game.InMainCity);
        Click(GameSession.Field<Button>(City, "_entrustButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<ExpeditionsView>(), 1200));
        ExpeditionsView view = APIGame.viewManager.GetView<ExpeditionsView>();
        Assert.Equal("1/3", GameSession.Field<UIText>(view, "_bottomTextWorkers").text);
        Assert.Equal(2, GameData.actorEntrustTaskDashboard.tasks[2].status);

        ExpeditionCell done = null;
        Assert.True(Host.RunUntil(() => (done = Array.Find(view.GetComponentsInChildren<ExpeditionCell>(true), c => c.taskVo != null && c.taskVo.slot == 2)) != null, 600));
        long gold = GameData.actor.money[91].amount;
        GameSession.Field<Button>(done, "_claimButton").onClick.Invoke();
        Assert.True(Host.RunUntil(() => GameSession.Shown<ExpeditionRewardView>(), 1200));
        Assert.Equal(gold + 150, GameData.actor.money[91].amount);
        Assert.Equal(0, GameData.actorEntrustTaskDashboard.tasks[2].status);
        Assert.Equal(3, GameData.actorEntrustTaskDashboard.tasks[2].task.sn);
        BackToCity();
    }

    [Fact]
    public void TheEndlessWarShowsItsDashboardABattleItsBossChestAndARaid()
    {
        Assert.True(_game.InMainCity);
        EconomyTests.SetMember(_game, true);
        City.OpenEndlessWar(null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<EndlessWarMainView>(), 1200));
        EndlessWarModel model = APIGame.viewModelManager.endlessWarModel;
        Assert.Equal(0, model.currentStatus);
        System.Collections.Generic.List<DegreeVO> degrees = model.GetDegreeVos();
        Assert.Equal(2, degrees.Count);
        Assert.False(degrees[0].locked);
        Assert.True(degrees[1].locked);
        Assert.Equal(10, model.GetSelectedEndlessChapterVo(41).bosses.Count);

        // The screen fills in on its first open: the degrees, the chosen difficulty and its bosses.
        EndlessWarMainView view = APIGame.viewManager.GetView<EndlessWarMainView>();
        Assert.True(Host.RunUntil(() => GameSession.Field<DegreeVO>(view, "_selectedDegreeVO") != null, 1200));
        Assert.Equal(2, GameSession.Field<ScrollRect>(view, "_degreeScrollRect").content.childCount);
        Assert.StartsWith(APIGame.LOC_TEXT("ENDLESSWAR_TEXT_01") + " ", GameSession.Field<UIText>(view, "_difficultyText").text);
        Transform bossList = GameSession.Field<GameObject>(view, "_bossList").transform;
        Assert.Equal(10, Enumerable.Range(0, bossList.childCount).Count(i => bossList.GetChild(i).gameObject.activeSelf));

        // The first boss is fought to the end; the server takes the report and the boss chest waits.
        int reportsBefore = Reports.Count;
        CombatProcess before = Process;
        EnsureBoard();
        Click(GameSession.Field<Button>(view, "_battleBtn"));
        StartFromFormation();
        FightOnAuto(before);
        Assert.True(Host.RunUntil(() => GameSession.Shown<EndlessWarCombatReportView>(), 20000));
        Assert.Equal(reportsBefore + 1, Reports.Count);
        Assert.Equal((int)ChestStatus.NOT_FINISH_CLEAR, model.currentStatus);
        APIGame.viewManager.GetView<EndlessWarCombatReportView>().Close();
        Assert.True(Host.RunUntil(() => GameSession.Shown<EndlessWarMainView>() && !GameSession.Shown<CombatView>(), 1200));

        // The chest's gold goes to the player; the bonus chance opens the day's challenge again,
        // which a raid of the passed chapter takes.
        long gold = GameData.actor.money[91].amount;
        Button claim = GameSession.Field<Button>(view, "_claimBtn");
        Assert.True(Host.RunUntil(() => claim.gameObject.activeSelf, 1200));
        Click(claim);
        Assert.True(Host.RunUntil(() => GameSession.Shown<OpenChestView>(), 1200));
        Assert.True(GameData.actor.money[91].amount >= gold + 20);
        APIGame.viewManager.GetView<OpenChestView>().Close();
        Assert.True(Host.RunUntil(() => !claim.gameObject.activeSelf, 1200));
        Assert.Equal(0, model.currentStatus);
        // The member's raid button takes the passed chapter.
        Click(GameSession.Field<Button>(view, "_moppingUpBtn"));
        Assert.True(Host.RunUntil(() => model.currentStatus == (int)ChestStatus.NOT_FINISH_CLEAR && claim.gameObject.activeSelf, 1200));
        BackToCity();
        EconomyTests.SetMember(_game, false);
    }

    [Fact]
    public void TheTowerShowsItsFloorsATrialBattleIsFoughtAndItsChestOpens()
    {
        Assert.True(_game.InMainCity);
        Click(GameSession.Field<UIButton>(City, "_testTowerButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<TowerView>(), 1200));
        TowerView tower = APIGame.viewManager.GetView<TowerView>();
        Assert.Equal("Challenges left: 3", GameSession.Field<Text>(tower, "challengeNum").text);

        TowerCell floor = GameSession.Field<TowerCell[]>(tower, "gos")[2];
        GameObject floorButton = GameSession.Field<GameObject>(floor, "clickBg");
        UIEventTriggerInScrollRect.Get(floorButton).onClick(floorButton);
        Assert.True(Host.RunUntil(() => GameSession.Shown<TowerLevelView>(), 600));
        TowerLevelView level = APIGame.viewManager.GetView<TowerLevelView>();
        TowerLevelCellView room = Array.Find(level.GetComponentsInChildren<TowerLevelCellView>(true),
            c => GameSession.Field<ActorTrialChapterVO>(c, "vo") != null && GameSession.Field<int>(c, "index") == 0);

        // The first room's battle is fought to its end and reported; the report screen shows the stars answered.
        int reportsBefore = Reports.Count;
        CombatProcess before = Process;
        EnsureBoard();
        Click(GameSession.Field<Image>(room, "img"));
        StartFromFormation();
        FightOnAuto(before);
        Assert.Equal(CombatConstant.COMBAT_MODE_TRIAL, Process.GetInitData().mode);
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatReportView>(), 20000));
        Assert.Equal(reportsBefore + 1, Reports.Count);
        CombatResultVO result = APIGame.viewManager.GetView<CombatReportView>().CombatResult;
        Assert.Equal(3101, result.site.id);
        Assert.Equal(result.star > 0 ? 1 : 2, (int)Reports[Reports.Count - 1]["combatStatus"]["status"]);
        UIEventTrigger.Get(GameSession.Field<Button>(APIGame.viewManager.GetView<CombatReportView>(), "_endButton").gameObject).onClick(null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<TowerLevelView>() && !GameSession.Shown<CombatView>(), 1200));

        // The tower's chest won opens through the server: its gold goes to the player, the tower takes the new dashboard.
        long gold = GameData.actor.money[91].amount;
        Click(GameSession.Field<GameObject>(level, "chestClick"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<OpenChestView>(), 1200));
        Assert.Equal(gold + 30, GameData.actor.money[91].amount);
        APIGame.viewManager.GetView<OpenChestView>().Close();
        TrialViewModel trial = APIGame.viewModelManager.trialViewModel;
        Assert.True(Host.RunUntil(() => trial.dashboard.chest == null, 1200));
        Assert.Equal(result.star > 0 ? 1 : 0, trial.dashboard.chapters[31].sites[1].status);
        // The floor's chest, closed now, shows what it holds.
        UIEventTriggerInScrollRect.Get(floorButton).onClick(floorButton);
        Assert.True(Host.RunUntil(() => GameSession.Shown<TowerLevelView>(), 600));
        Click(GameSession.Field<GameObject>(APIGame.viewManager.GetView<TowerLevelView>(), "chestClick"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<PredefinedChestView>(), 600));
        BackToCity();
    }

    [Fact]
    public void TrainingGroundsShowTheQuestsAndATrainingBattleIsFoughtToItsResult()
    {
        Assert.True(_game.InMainCity);
        Click(GameSession.Field<UIButton>(City, "_trainingGrounds"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<TrainingGroundsView>(), 600));
        TrainingGroundsView view = APIGame.viewManager.GetView<TrainingGroundsView>();
        Assert.Equal(1, view.GetNumberOfRowsForTableView(view.tableView));

        TrainItem quest = null;
        Assert.True(Host.RunUntil(() => (quest = Array.Find(view.GetComponentsInChildren<TrainItem>(true), t => t.actorSite != null && t.actorSite.siteId == 2101)) != null, 600));
        UIEventTriggerInScrollRect.Get(quest.gameObject).onClick(quest.gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<TrainingGroundsHeroQuestView>(), 600));
        int starsBefore = GameData.actor.GetActorSite(2101).status;
        CombatProcess before = Process;
        EnsureBoard();
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<TrainingGroundsHeroQuestView>(), "_challengeButton"));
        FightOnAuto(before);

        // The battle runs to its end, the server takes the report and the report screen shows the result it answered.
        System.Collections.Generic.List<Newtonsoft.Json.Linq.JObject> reports = Reports;
        int reportsBefore = reports.Count;
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatReportView>(), 20000));
        Assert.Equal(reportsBefore + 1, reports.Count);
        CombatResultVO result = APIGame.viewManager.GetView<CombatReportView>().CombatResult;
        Assert.Equal(result.star > 0 ? 1 : 2, (int)reports[reports.Count - 1]["combatStatus"]["status"]);
        Assert.Equal(Math.Max(starsBefore, result.star), GameData.actor.GetActorSite(2101).status);
        CombatReportView report = APIGame.viewManager.GetView<CombatReportView>();
        UIEventTrigger.Get(GameSession.Field<Button>(report, "_endButton").gameObject).onClick(null);
        Host.RunUntil(() => !GameSession.Shown<CombatView>(), 300);
        BackToCity();
    }

    // The battle reports the server stand-in took, the last one last.
    private System.Collections.Generic.List<Newtonsoft.Json.Linq.JObject> Reports
    {
        get { return GameSession.Field<System.Collections.Generic.List<Newtonsoft.Json.Linq.JObject>>(GameSession.Field<object>(_game.Server, "_commands"), "CombatReports"); }
    }

    private static CombatProcess Process
    {
        get
        {
            CombatManager manager = GameSession.Field<CombatManager>(SingletonBase<CombatLogic>.GetInstance(), "_combatManager");
            return manager == null ? null : GameSession.Field<CombatProcess>(manager, "_combatProcess");
        }
    }

    // The battle just started (not one left from before) is fought on auto.
    private static void FightOnAuto(CombatProcess before)
    {
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatView>() && Process != null && Process != before, 600));
        Process.SetAutoCombat(true);
    }

    // The battle board of the scene: HexMap lays its cells in its "FightMap" child, which the boot scene lacks.
    private static void EnsureBoard()
    {
        GameObject container = GameObject.Find("FightContainer");
        if (container.transform.Find("FightMap") == null)
        {
            new GameObject("FightMap").transform.SetParent(container.transform, false);
        }
    }
}
