using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 6, 14, 23, 24, 25: the story campaign, expeditions, endless war, tower and trial, training grounds.
[Collection("game")]
public class AdventureTests
{
    /// <summary>
    /// All tests of the "game" collection share this one booted game. Each test must leave it in
    /// the main city with its settings undone, or the next test's InMainCity check fails.
    /// </summary>
    private readonly BootedGame _game;

    public AdventureTests(BootedGame game)
    {
        _game = game;
    }

    private static MainCityView City
    {
        get { return APIGame.viewManager.GetView<MainCityView>(); }
    }

    /// <summary>
    /// Invokes the trigger's onClick delegate directly, so no pointer event or raycast takes part.
    /// A control with no handler set throws NullReferenceException here.
    /// </summary>
    private static void Click(Component c)
    {
        UIEventTrigger.Get(c).onClick(c.gameObject);
    }

    private static void Click(GameObject go)
    {
        UIEventTrigger.Get(go).onClick(go);
    }

    /// <summary>
    /// Every test ends here, so the next one starts in the main city.
    /// </summary>
    private static void BackToCity()
    {
        APIGame.viewManager.PopViewUntil<MainCityView>();
        Assert.True(GameSession.RunUntilMainCity());
    }

    // The story's current chapter page: its title texts and its site icons.
    private static UIComponents ChapterPage(StoryView view)
    {
        // The field is named by string, so renaming it in the view breaks only at run time; the
        // same goes for every GameSession.Field below.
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
        // texts[0] holds the word and texts[1] the chapter number.
        Assert.Equal("Chapter", page.texts[0].text);
        Assert.Equal("1", page.texts[1].text);
        int[] sites = { 101, 102, 103, 104 };
        // A locked site has status -1 and counts as 0 stars. For example, statuses 3, 2, 0 and -1
        // give 5, so the text must start "5/".
        int stars = sites.Sum(id => Math.Max(0, GameData.actor.GetActorSite(id).status));
        // Only the earned part before the slash is checked, not the total.
        Assert.StartsWith(stars + "/", GameSession.Field<UIText>(story, "_currentStarNumText").text);

        // objs is indexed by site id minus 101, so objs[0] is site 101.
        Click(page.objs[0]);
        Assert.True(Host.RunUntil(() => GameSession.Shown<StorySiteInfoView>(), 600));
        StorySiteInfoView info = APIGame.viewManager.GetView<StorySiteInfoView>();
        Assert.Equal("Stage 1-1", GameSession.Field<UIText>(info, "_stageText").text);
        Click(GameSession.Field<UIButton>(info, "_closeButton"));
        Assert.True(Host.RunUntil(() => !GameSession.Shown<StorySiteInfoView>(), 600));

        // The chest of 9 stars is not earned yet: its award window tells how many stars open it.
        Click(GameSession.Field<ChapterChest>(story, "_chapterChestObj2"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<StoryChapterAwardView>(), 600));
        StoryChapterAwardView award = APIGame.viewManager.GetView<StoryChapterAwardView>();
        Assert.Contains("9", GameSession.Field<game.views.customComponent.SpecialAwardBox>(award, "_specialAwardBox")._exclusivelyText.text);
        award.Close();

        long gold = GameData.actor.money[91].amount;
        Click(GameSession.Field<ChapterChest>(story, "_chapterChestObj1"));
        Assert.True(Host.RunUntil(() => GameData.actor.money[91].amount > gold, 1200));
        // Once claimed, the chest's entry leaves the chapter's campaignChests.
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
        // First throws InvalidOperationException unless one of the sites 101 to 104 is still
        // locked.
        int locked = new[] { 101, 102, 103, 104 }.First(id => GameData.actor.GetActorSite(id).status == -1);
        // Any toast still up is waited out first, so the check below sees the refusal's toast and
        // not a leftover one.
        Assert.True(Host.RunUntil(() => !GameSession.Shown<Toast>(), 1200));

        // Site 103, for example, is objs[2].
        Click(ChapterPage(story).objs[locked - 101]);
        Assert.True(Host.RunUntil(() => GameSession.Shown<Toast>()
            && GameSession.Field<UIText>(APIGame.viewManager.GetView<Toast>(), "_text").text == "This stage is not open yet.", 100));
        Assert.False(GameSession.Shown<StorySiteInfoView>());
        BackToCity();
    }

    // The formation screen the battle buttons open: the first heroes of its list (the strongest first) join the team
    // (those kept in it from the last battle stay) and the start button hands the formation on.
    private static void StartFromFormation(int count = 1)
    {
        Assert.True(Host.RunUntil(() => GameSession.Shown<FormationView>(), 600));
        FormationView formation = APIGame.viewManager.GetView<FormationView>();
        Assert.True(Host.RunUntil(() => formation.GetComponentsInChildren<FormationHeroItem>().Count(h => h.heroCardVo != null) >= count, 600));
        // Take comes before the isSelected filter, so the team is the first count heroes, and only
        // those not yet in it are tapped. With count 3 and the first hero kept from before, only
        // the second and third are tapped.
        foreach (FormationHeroItem hero in formation.GetComponentsInChildren<FormationHeroItem>().Where(h => h.heroCardVo != null).Take(count).Where(h => !h.heroCardVo.isSelected))
        {
            UIEventTriggerInScrollRect.Get(hero.gameObject).onClick(hero.gameObject);
        }
        Click(GameSession.Field<UIButton>(formation, "_startButton"));
    }

    [Fact]
    public void ExpeditionsListTheTasksACompletedOneBringsItsGoldAndCardsAndHeroesAreSent()
    {
        Assert.True(_game.InMainCity);
        Click(GameSession.Field<Button>(City, "_entrustButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<ExpeditionsView>(), 1200));
        ExpeditionsView view = APIGame.viewManager.GetView<ExpeditionsView>();
        Assert.Equal("1/3", GameSession.Field<UIText>(view, "_bottomTextWorkers").text);
        // Status 2 is a finished task, 1 is away and 0 is open. Values above 2 count as failed
        // below.
        Assert.Equal(2, GameData.actorEntrustTaskDashboard.tasks[2].status);

        ExpeditionCell done = null;
        Assert.True(Host.RunUntil(() => (done = Array.Find(view.GetComponentsInChildren<ExpeditionCell>(true), c => c.taskVo != null && c.taskVo.slot == 2)) != null, 600));
        // Borin comes back: the task's gold and its reward, a card of a hero of the reward's rarity, both shown.
        long gold = GameData.actor.money[91].amount;
        // The reward card may be of either hero, so their amounts are summed.
        int cards = GameData.actor.mercenaries[101].amount + GameData.actor.mercenaries[102].amount;
        GameSession.Field<Button>(done, "_claimButton").onClick.Invoke();
        Assert.True(Host.RunUntil(() => GameSession.Shown<ExpeditionRewardView>(), 1200));
        Assert.Equal(gold + 150, GameData.actor.money[91].amount);
        Assert.Equal(cards + 1, GameData.actor.mercenaries[101].amount + GameData.actor.mercenaries[102].amount);
        Transform rewards = GameSession.Field<GameObject>(APIGame.viewManager.GetView<ExpeditionRewardView>(), "_rewardList").transform;
        // Two visible entries: the gold and the card.
        Assert.Equal(2, Enumerable.Range(0, rewards.childCount).Count(i => rewards.GetChild(i).gameObject.activeSelf));
        Assert.Equal(0, GameData.actorEntrustTaskDashboard.tasks[2].status);
        // The emptied slot takes a new task, with sn 3.
        Assert.Equal(3, GameData.actorEntrustTaskDashboard.tasks[2].task.sn);
        APIGame.viewManager.GetView<ExpeditionRewardView>().Close();

        // The first task wants two warriors: Aldric and Borin are sent.
        ExpeditionCell open = null;
        Assert.True(Host.RunUntil(() => (open = Array.Find(view.GetComponentsInChildren<ExpeditionCell>(true), c => c.taskVo != null && c.taskVo.slot == 1)) != null, 600));
        UIEventTriggerInScrollRect.Get(open.gameObject).onClick(open.gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ExpeditionFormationView>(), 600));
        ExpeditionFormationView formation = APIGame.viewManager.GetView<ExpeditionFormationView>();
        foreach (int id in new[] { 101, 103 })
        {
            ExpeditionFormationItem hero = null;
            Assert.True(Host.RunUntil(() => (hero = Array.Find(formation.GetComponentsInChildren<ExpeditionFormationItem>(), h => h.heroCardVo != null && h.heroCardVo.id == id)) != null, 600));
            UIEventTriggerInScrollRect.Get(hero.gameObject).onClick(hero.gameObject);
        }
        Click(GameSession.Field<UIButton>(formation, "_dispathBtn"));
        Assert.True(Host.RunUntil(() => GameData.actorEntrustTaskDashboard.tasks[1].status == 1 && !GameSession.Shown<ExpeditionFormationView>(), 1200));
        Assert.Equal(new[] { 101, 103 }, GameData.actorEntrustTaskDashboard.tasks[1].mercenaries.Keys.OrderBy(id => id));
        Assert.Equal("1/3", GameSession.Field<UIText>(view, "_bottomTextWorkers").text);

        // The cell of a slot's task, its row scrolled to (the list shows one row at a time).
        ExpeditionCell Cell(int slot)
        {
            TableView rows = GameSession.Field<TableView>(view, "_tableView");
            int row = GameSession.Field<System.Collections.Generic.List<ActorEntrustTaskVO>>(view, "_actorEntrustTaskVos").FindIndex(t => t.slot == slot);
            if (row < 0)
            {
                return null;
            }
            rows.scrollY = rows.GetScrollYForRow(row, true);
            // Only active cells are searched.
            return Array.Find(view.GetComponentsInChildren<ExpeditionCell>(), c => c.taskVo != null && c.taskVo.slot == slot);
        }

        // Aldric and Borin are away on the first task; the second wants two rangers: Lyra
        // (level 1) goes alone, at half the task's level. The formation reopens: its list is this task's, not the last one's.
        Assert.Equal(new[] { 101, 103 }, GameData.actorEntrustTaskDashboard.tasks[1].mercenaries.Keys.OrderBy(id => id));
        open = null;
        Assert.True(Host.RunUntil(() => (open = Cell(2)) != null && open.taskVo.status == 0, 600));
        Assert.Equal(2, open.taskVo.task.requirement.mercenaryAmount);
        UIEventTriggerInScrollRect.Get(open.gameObject).onClick(open.gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ExpeditionFormationView>(), 600));
        ExpeditionFormationItem lyra = null;
        // The item must belong to the reopened list's heroCardVos, so an item left from the first
        // task's list is not taken.
        Assert.True(Host.RunUntil(() => (lyra = Array.Find(formation.GetComponentsInChildren<ExpeditionFormationItem>(), h => h.heroCardVo != null && h.heroCardVo.id == 102 && formation.heroCardVos.Contains(h.heroCardVo))) != null, 600));
        UIEventTriggerInScrollRect.Get(lyra.gameObject).onClick(lyra.gameObject);
        Assert.Equal("Success rate: 50%", GameSession.Field<UIText>(formation, "_successRateText").text);
        Click(GameSession.Field<UIButton>(formation, "_dispathBtn"));
        Assert.True(Host.RunUntil(() => GameData.actorEntrustTaskDashboard.tasks[2].status == 1 && !GameSession.Shown<ExpeditionFormationView>(), 1200));
        Assert.Equal(new[] { 102 }, GameData.actorEntrustTaskDashboard.tasks[2].mercenaries.Keys);

        // Both come back when their time is up by the server's clock: the expeditions opened again show them back. The
        // first one's cell names its bonus, which comes with its gold and cards.
        long due = GameData.actorEntrustTaskDashboard.tasks.Values.Where(t => t.status == 1).Max(t => t.acceptTime + t.task.duration);
        // This waits on the real clock, hence the long wait allowed.
        Assert.True(Host.RunUntil(() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() > due, 100000));
        BackToCity();
        Click(GameSession.Field<Button>(City, "_entrustButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<ExpeditionsView>(), 1200));
        // Cell captures the variable view, so from here on it reads the reopened screen.
        view = APIGame.viewManager.GetView<ExpeditionsView>();
        Assert.True(Host.RunUntil(() => Cell(1) != null && Cell(1).taskVo.status == 2 && Cell(2) != null && Cell(2).taskVo.status >= 2, 1200));
        System.Text.RegularExpressions.Match bonus = System.Text.RegularExpressions.Regex.Match(
            GameSession.Field<UIText>(Cell(1), "_successRateText").text, @"^Bonus: \+(\d+)\s+\+(\d+) gold$");
        Assert.True(bonus.Success);
        gold = GameData.actor.money[91].amount;
        cards = GameData.actor.mercenaries[101].amount + GameData.actor.mercenaries[102].amount;
        GameSession.Field<Button>(Cell(1), "_claimButton").onClick.Invoke();
        Assert.True(Host.RunUntil(() => GameSession.Shown<ExpeditionRewardView>() && GameData.actorEntrustTaskDashboard.tasks[1].status == 0, 1200));
        Assert.Equal(gold + 300 + int.Parse(bonus.Groups[2].Value), GameData.actor.money[91].amount);
        Assert.Equal(cards + 2 + int.Parse(bonus.Groups[1].Value), GameData.actor.mercenaries[101].amount + GameData.actor.mercenaries[102].amount);
        APIGame.viewManager.GetView<ExpeditionRewardView>().Close();

        // Lyra's task went by its 50%: done, it is collected with its gold and cards; failed, it is recalled with none.
        ExpeditionCell back = null;
        // The reward window closed above must be gone first, so the window waited for later is the
        // recall's or claim's own.
        Assert.True(Host.RunUntil(() => (back = Cell(2)) != null && !GameSession.Shown<ExpeditionRewardView>(), 600));
        bool won = back.taskVo.status == 2;
        Assert.Equal(won ? "Completed" : "Failed", GameSession.Field<UIText>(back, "_rightTopText").text);
        gold = GameData.actor.money[91].amount;
        cards = GameData.actor.mercenaries[101].amount + GameData.actor.mercenaries[102].amount;
        GameSession.Field<Button>(back, won ? "_claimButton" : "_reCallButton").onClick.Invoke();
        // Only a claim shows the reward window; a recall shows none.
        Assert.True(Host.RunUntil(() => GameData.actorEntrustTaskDashboard.tasks[2].status == 0 && GameSession.Shown<ExpeditionRewardView>() == won, 1200));
        Assert.Equal(gold + (won ? 250 : 0), GameData.actor.money[91].amount);
        Assert.Equal(cards + (won ? 2 : 0), GameData.actor.mercenaries[101].amount + GameData.actor.mercenaries[102].amount);
        BackToCity();
    }

    [Fact]
    public void TheEndlessWarShowsItsDashboardABattleItsBossChestAndARaid()
    {
        Assert.True(_game.InMainCity);
        // Set back at the end of this test. A failure in between leaves the member flag on for
        // later tests.
        EconomyTests.SetMember(_game, true);
        City.OpenEndlessWar(null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<EndlessWarMainView>(), 1200));
        EndlessWarModel model = APIGame.viewModelManager.endlessWarModel;
        // Status 0: no boss chest waits.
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
        // The list may hold inactive items, so only the active ones are counted.
        Assert.Equal(10, Enumerable.Range(0, bossList.childCount).Count(i => bossList.GetChild(i).gameObject.activeSelf));

        // A boss's card shows its detail.
        Click(bossList.GetChild(0).gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<MercenaryDetailVIew>(), 600));
        Assert.EndsWith(" " + DataHelper.GetMonster(model.GetSelectedEndlessChapterVo(41).bosses[0].monsterId).name, GameSession.Field<UIText>(APIGame.viewManager.GetView<MercenaryDetailVIew>(), "_nameText").text);
        APIGame.viewManager.GetView<MercenaryDetailVIew>().Close();

        // The first boss is fought to the end; the server takes the report and the boss chest waits. One hero starts: on
        // its turn a place of the team is free, and a reserve hero is summoned to the cell tapped.
        int reportsBefore = Reports.Count;
        // The battle left from an earlier test is remembered so it is not taken for the new one.
        CombatProcess before = Process;
        EnsureBoard();
        Click(GameSession.Field<Button>(view, "_battleBtn"));
        StartFromFormation();
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatView>() && Process != null && Process != before, 600));
        CombatUIView ui = APIGame.viewManager.GetView<CombatUIView>();
        // _canSummon turns on once the team has a free place on the starter's turn.
        Assert.True(Host.RunUntil(() => GameSession.Field<bool>(ui, "_canSummon"), 3000));
        Click(GameSession.Field<Toggle>(ui, "_summon"));
        EndlessChooseHeroItem reserve = null;
        Assert.True(Host.RunUntil(() => GameSession.Shown<EndlessWarChooseHeroView>() && (reserve = Array.Find(APIGame.viewManager.GetView<EndlessWarChooseHeroView>()
            .GetComponentsInChildren<EndlessChooseHeroItem>(), h => h.heroCardVo != null)) != null, 600));
        UIEventTriggerInScrollRect.Get(reserve.gameObject).onClick(reserve.gameObject);
        ICoord cell = Process.NextExecutorVO.summonableReserve.availableTiles[0];
        // The rules take a summon to a free cell of the team's area only, not to the cell of the hero.
        CombatRoleData starter = GameSession.Field<CombatManager>(CombatLogic.GetInstance(), "_combatManager").GetRoleById(Process.NextExecutorVO.executorId).roleData;
        // Summoning onto the starter's own cell is refused with OPERATION_IGNORE; a listed free
        // tile gives OPERATION_OK.
        Assert.Equal(CombatConstant.OPERATION_IGNORE, CombatBridge.GetInstance().CheckOperation(CombatBridge.GetInstance().CreateSummonReserveOperation(starter.x, starter.y, reserve.heroCardVo.inCombatId)));
        Assert.Equal(CombatConstant.OPERATION_OK, CombatBridge.GetInstance().CheckOperation(CombatBridge.GetInstance().CreateSummonReserveOperation(cell.x, cell.y, reserve.heroCardVo.inCombatId)));
        CombatLogic logic = CombatLogic.GetInstance();
        // GetHexPos is local to fightCellContainer; TransformPoint gives the world position that
        // ClickCombatView takes.
        Vector3 position = logic.CombatMap.fightCellContainer.TransformPoint(logic.GetHexPos(cell.x, cell.y));
        // A begin and an end touch at the same point make one tap.
        logic.ClickCombatView(position, TouchType.Touch_begin);
        logic.ClickCombatView(position, TouchType.Touch_end);
        RoleObject summoned = null;
        // The role appears before it is shown, so the test also waits for hidden to clear.
        Assert.True(Host.RunUntil(() => (summoned = GameSession.Field<CombatManager>(logic, "_combatManager").GetRoleById(reserve.heroCardVo.inCombatId)) != null
            && !summoned.roleData.hidden, 3000));
        Assert.Equal(new[] { cell.x, cell.y }, new[] { summoned.roleData.x, summoned.roleData.y });
        Process.SetAutoCombat(true);
        Assert.True(Host.RunUntil(() => GameSession.Shown<EndlessWarCombatReportView>(), 20000));
        Assert.Equal(reportsBefore + 1, Reports.Count);
        // NOT_FINISH_CLEAR marks the boss chest as waiting.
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
        // At least 20, since the chest may give more.
        Assert.True(GameData.actor.money[91].amount >= gold + 20);
        APIGame.viewManager.GetView<OpenChestView>().Close();
        Assert.True(Host.RunUntil(() => !claim.gameObject.activeSelf, 1200));
        Assert.Equal(0, model.currentStatus);
        // The member's raid button takes the passed chapter.
        Click(GameSession.Field<Button>(view, "_moppingUpBtn"));
        // The raid leaves the status and the claim button as a won battle does.
        Assert.True(Host.RunUntil(() => model.currentStatus == (int)ChestStatus.NOT_FINISH_CLEAR && claim.gameObject.activeSelf, 1200));
        BackToCity();
        EconomyTests.SetMember(_game, false);
    }

    [Fact]
    public void TheTowerShowsItsFloorsTwoRoomsAreFoughtInARowAndItsChestOpens()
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

        // The first room's battle is won by the three strongest heroes and reported; the floor shows the room finished and
        // the next one open as the server answered.
        int reportsBefore = Reports.Count;
        // Room indexes start at 0.
        CombatResultVO result = FightTowerRoom(level, 0);
        Assert.Equal(reportsBefore + 1, Reports.Count);
        Assert.Equal(3101, result.site.id);
        Assert.Equal(1, result.star);
        // Status 1 in the report is a win.
        Assert.Equal(1, (int)Reports[Reports.Count - 1]["combatStatus"]["status"]);
        TrialViewModel trial = APIGame.viewModelManager.trialViewModel;
        // Site 1 is finished (1) and site 2 open (0).
        Assert.Equal(new[] { 1, 0 }, new[] { trial.dashboard.chapters[31].sites[1].status, trial.dashboard.chapters[31].sites[2].status });
        Assert.Equal(31, trial.dashboard.battleChapterId);

        // The next room is fought at once, in the same challenge.
        result = FightTowerRoom(level, 1);
        Assert.Equal(3102, result.site.id);
        // Both rooms took one daily challenge.
        Assert.Equal(1, trial.dashboard.dailyChallengeCount);

        // The tower's chest won opens through the server: its gold goes to the player, the tower takes the new dashboard.
        long gold = GameData.actor.money[91].amount;
        // Read before opening, since the dashboard's chest becomes null afterwards.
        int chestGold = trial.dashboard.chest.moneys[91];
        Click(GameSession.Field<GameObject>(level, "chestClick"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<OpenChestView>(), 1200));
        Assert.Equal(gold + chestGold, GameData.actor.money[91].amount);
        APIGame.viewManager.GetView<OpenChestView>().Close();
        Assert.True(Host.RunUntil(() => trial.dashboard.chest == null, 1200));
        // The floor's chest, closed now, shows what it holds.
        UIEventTriggerInScrollRect.Get(floorButton).onClick(floorButton);
        Assert.True(Host.RunUntil(() => GameSession.Shown<TowerLevelView>(), 600));
        Click(GameSession.Field<GameObject>(APIGame.viewManager.GetView<TowerLevelView>(), "chestClick"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<PredefinedChestView>(), 600));
        BackToCity();
    }

    [Fact]
    public void TheTowersWeakGuidePointsAtTheFloorOnceAndItsTapIsSaved()
    {
        Assert.True(_game.InMainCity);
        Click(GameSession.Field<UIButton>(City, "_testTowerButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<TowerView>(), 1200));
        TowerCell floor = GameSession.Field<TowerCell[]>(APIGame.viewManager.GetView<TowerView>(), "gos")[2];
        GameObject floorButton = GameSession.Field<GameObject>(floor, "clickBg");
        GuideWeakManager guide = GuideWeakManager.eventGo.GetComponent<GuideWeakManager>();
        // GetComponentsInChildren includes the button itself; only a click script on the button,
        // not on a child, counts.
        Func<bool> pointed = () => floorButton.GetComponentsInChildren<GuideWeakClickScript>(true).Any(c => c.gameObject == floorButton);

        // The player past the tutorial is shown the tower's hint: the pointer on the current floor, whose tap ends it.
        Assert.True(Host.RunUntil(() => pointed() && GameSession.Field<GameObject>(guide, "mask") != null
            && GameSession.Field<GameObject>(guide, "mask").activeSelf, 600));
        ChessEventTests.Tap(floorButton);
        Assert.True(Host.RunUntil(() => GameSession.Shown<TowerLevelView>() && !GuideWeakManager.inGuiding, 600));
        // Done, and saved in the actor's status that the server keeps.
        JObject actor = GameSession.Field<JObject>(GameSession.ServerState(_game), "Actor");
        // The status is a JSON string inside the actor. 12 is the same index the tower's ask
        // carries below.
        Assert.True(Host.RunUntil(() => ActorStatus.FromJson((string)actor["status"]).guideWeakIndexList.Contains(12), 600));
        BackToCity();

        // The tower asks for its hint again, and none is shown.
        int asked = 0;
        // index is the listener's own id; id is the event's argument.
        superFunction.SuperFunction.SuperFunctionCallBack1<int> ask = (index, id) => asked = id;
        // Added before the tap so the ask is not missed. A failed wait below leaves this listener
        // on the shared eventGo.
        superFunction.SuperFunction.Instance.AddEventListener(GuideWeakManager.eventGo, GuideWeakManager.GUIDE_WEAK_EVENT, ask);
        Click(GameSession.Field<UIButton>(City, "_testTowerButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<TowerView>() && asked == 12, 1200));
        superFunction.SuperFunction.Instance.RemoveEventListener(GuideWeakManager.eventGo, GuideWeakManager.GUIDE_WEAK_EVENT, ask);
        Assert.False(GuideWeakManager.inGuiding);
        Assert.False(pointed());
        BackToCity();
    }

    // The room of the floor is fought on auto by the three strongest heroes; the report's end button goes back to the
    // floor. Answers the result the report showed.
    private CombatResultVO FightTowerRoom(TowerLevelView level, int index)
    {
        // Inactive cells are searched too; the room is the one with a chapter and the given index.
        TowerLevelCellView room = Array.Find(level.GetComponentsInChildren<TowerLevelCellView>(true),
            c => GameSession.Field<ActorTrialChapterVO>(c, "vo") != null && GameSession.Field<int>(c, "index") == index);
        CombatProcess before = Process;
        EnsureBoard();
        Click(GameSession.Field<Image>(room, "img"));
        StartFromFormation(3);
        FightOnAuto(before);
        Assert.Equal(CombatConstant.COMBAT_MODE_TRIAL, Process.GetInitData().mode);
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatReportView>(), 20000));
        CombatResultVO result = APIGame.viewManager.GetView<CombatReportView>().CombatResult;
        // The handler is invoked with null instead of the button's object.
        UIEventTrigger.Get(GameSession.Field<Button>(APIGame.viewManager.GetView<CombatReportView>(), "_endButton").gameObject).onClick(null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<TowerLevelView>() && !GameSession.Shown<CombatView>(), 1200));
        return result;
    }

    [Fact]
    public void TrainingGroundsAQuestWonGivesItsAwardAndTheNextQuestIsFoughtFromTheReport()
    {
        Assert.True(_game.InMainCity);
        Click(GameSession.Field<UIButton>(City, "_trainingGrounds"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<TrainingGroundsView>(), 600));
        TrainingGroundsView view = APIGame.viewManager.GetView<TrainingGroundsView>();
        Assert.Equal(1, view.GetNumberOfRowsForTableView(view.tableView));

        TrainItem quest = null;
        Assert.True(Host.RunUntil(() => (quest = Array.Find(view.GetComponentsInChildren<TrainItem>(true), t => t.actorSite != null && t.actorSite.siteId == 2101)) != null, 600));
        // The next quest, 2102, is locked (-1) before the win.
        Assert.Equal(-1, Array.Find(view.GetComponentsInChildren<TrainItem>(true), t => t.actorSite != null && t.actorSite.siteId == 2102).actorSite.status);
        UIEventTriggerInScrollRect.Get(quest.gameObject).onClick(quest.gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<TrainingGroundsHeroQuestView>(), 600));
        long gold = GameData.actor.money[91].amount;
        EnsureBoard();
        CombatResultVO result = FightToReport(GameSession.Field<Button>(APIGame.viewManager.GetView<TrainingGroundsHeroQuestView>(), "_challengeButton"));

        // A lost battle is fought again from its report (the drill is an even fight) until it is won.
        for (int tries = 1; result.star == 0 && tries < 8; tries++)
        {
            Assert.Equal(gold, GameData.actor.money[91].amount);
            result = FightToReport(GameSession.Field<Button>(APIGame.viewManager.GetView<CombatReportView>(), "_againButton"));
        }

        // The battle is won and reported: the quest's award (SITE_101: 50 gold) is the player's and the header shows it;
        // the next quest of the chapter opens.
        Assert.Equal(1, (int)Reports[Reports.Count - 1]["combatStatus"]["status"]);
        // The site's status holds the stars won.
        Assert.Equal(result.star, GameData.actor.GetActorSite(2101).status);
        Assert.Equal(gold + 50, GameData.actor.money[91].amount);
        Text header = GameSession.Field<Text>(APIGame.viewManager.GetView<HeaderView>(), "_goldLabel");
        // The header updates after the award, so the test waits for it.
        Assert.True(Host.RunUntil(() => header.text == (gold + 50).ToString(), 600));
        // 2102 is open now with no stars.
        Assert.Equal(0, GameData.actor.GetActorSite(2102).status);

        // The report's next button starts the next quest's battle.
        Assert.Equal(2102, FightToReport(GameSession.Field<Button>(APIGame.viewManager.GetView<CombatReportView>(), "_againButton")).site.id);
        Assert.Equal(2102, Process.GetInitData().initMap.siteId);
        UIEventTrigger.Get(GameSession.Field<Button>(APIGame.viewManager.GetView<CombatReportView>(), "_endButton").gameObject).onClick(null);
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
            // Null when no battle manager exists yet.
            return manager == null ? null : GameSession.Field<CombatProcess>(manager, "_combatProcess");
        }
    }

    // The battle the button starts is fought on auto to its report; answers the result the report shows.
    private static CombatResultVO FightToReport(Component button)
    {
        CombatProcess before = Process;
        Click(button);
        FightOnAuto(before);
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatReportView>(), 20000));
        return APIGame.viewManager.GetView<CombatReportView>().CombatResult;
    }

    // The battle just started (not one left from before) is fought on auto.
    private static void FightOnAuto(CombatProcess before)
    {
        // Compared by reference, so the battle that was running before does not pass.
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatView>() && Process != null && Process != before, 600));
        Process.SetAutoCombat(true);
    }

    // The battle board of the scene: HexMap lays its cells in its "FightMap" child, which the boot scene lacks.
    private static void EnsureBoard()
    {
        // GameObject.Find sees only active objects and gives null when there is none, which makes
        // the next line throw.
        GameObject container = GameObject.Find("FightContainer");
        if (container.transform.Find("FightMap") == null)
        {
            // With worldPositionStays false, the new map keeps its zero local position and sits at
            // the container's origin.
            new GameObject("FightMap").transform.SetParent(container.transform, false);
        }
    }
}
