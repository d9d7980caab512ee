using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 20, 21, 22, 28: player against player (ranked ladder, arena, mine arena, replays and the video wall), each
// started as the player starts it; the ladder's battle is fought over the real-time channel.
[Collection("game")]
public class PvpTests
{
    private readonly BootedGame _game;

    /// <summary>
    /// xUnit builds a new instance for each test, so this settling runs before every test of the
    /// class.
    /// </summary>
    public PvpTests(BootedGame game)
    {
        _game = game;
        Assert.True(_game.InMainCity);
        // The result is ignored. If the HUD stays up, the pop back to the main city still runs.
        Host.RunUntil(() => !GameSession.Shown<HUDView>(), 300);
        APIGame.viewManager.PopViewUntil<MainCityView>();
        // The condition never holds, so the game runs a few steps for the pop to take effect.
        Host.RunUntil(() => false, 5);
    }

    private static void Click(Component button)
    {
        UIEventTrigger.Get(button.gameObject).onClick(button.gameObject);
    }

    private static string ToastAfter(System.Action action)
    {
        // Any earlier toast must be gone first. Otherwise the text read below could be the old one
        // instead of the one the action causes.
        Host.RunUntil(() => !GameSession.Shown<Toast>(), 300);
        action();
        Assert.True(Host.RunUntil(() => GameSession.Shown<Toast>(), 1200));
        return GameSession.Field<UIText>(APIGame.viewManager.GetView<Toast>(), "_text").text;
    }

    private static void BackToMainCity()
    {
        Host.RunUntil(() => !GameSession.Shown<HUDView>(), 300);
        APIGame.viewManager.PopViewUntil<MainCityView>();
        Assert.True(GameSession.RunUntilMainCity());
    }

    // The formation screen as the player uses it: the first heroes of the list are placed, then the start button. The
    // battle's board (the blank scene has none) is put in the fight container first.
    private static void PlaceHeroesAndStart(int count)
    {
        // The container must be in the scene; GameObject.Find returns null when it is not.
        GameObject container = GameObject.Find("FightContainer");
        // The board is added only once, so battles later in the run do not stack boards.
        if (container.transform.Find("FightMap") == null)
        {
            new GameObject("FightMap").transform.SetParent(container.transform, false);
        }
        Assert.True(Host.RunUntil(() => GameSession.Shown<FormationView>()));
        FormationView formation = APIGame.viewManager.GetView<FormationView>();
        // At least `count` items must carry a hero, or the loop below would place fewer heroes
        // than asked.
        Assert.True(Host.RunUntil(() => formation.GetComponentsInChildren<FormationHeroItem>().Count(i => i.heroCardVo != null) >= count));
        // Items without a hero are skipped, and the first `count` in hierarchy order are placed.
        foreach (FormationHeroItem hero in formation.GetComponentsInChildren<FormationHeroItem>().Where(i => i.heroCardVo != null).Take(count))
        {
            UIEventTriggerInScrollRect.Get(hero.gameObject).onClick(hero.gameObject);
        }
        Click(GameSession.Field<UIButton>(formation, "_startButton"));
    }

    // The ladder's path from the main city: last season's chests, two battles over the real-time channel (an emotion said in
    // the second), their history and the replay of one, and the ladder's buttons after coming back to it.
    [Fact]
    public void TheLadderOpensItsChestsFightsTwoBattlesKeptInItsHistoryAndReplaysOne()
    {
        // The ladder is open only to players at level 3 or above.
        Assert.True(GameData.actor.level >= 3);
        LadderActivatedView ladder = OpenLadder();
        double score = GameData.initialBean.pvpDashboard.score;
        Assert.Equal(score.ToString(), GameSession.Field<UIText>(ladder, "_scoreText").text);
        Assert.EndsWith("12", GameSession.Field<UIText>(ladder, "_rankingText").text);

        // Last season's chests wait: no battle until the season's is opened; each opens through the server.
        Assert.True(Host.RunUntil(() => GameSession.Shown<LadderSeasonChestView>()));
        // The chest window is up, so the battle button gives this toast instead of a search.
        Assert.Equal("Open the ladder rewards that are waiting before you look for an opponent.", ToastAfter(() => Click(GameSession.Field<UIButton>(ladder, "_battleBtn"))));
        long gold = GameData.actor.GetMoney(91).amount;
        // The season chest is opened before the group chest; each clears its own code on the
        // dashboard.
        OpenLadderChest("_backgroundImage");
        Assert.Null(GameData.initialBean.pvpDashboard.seasonChestCode);
        OpenLadderChest("_groupBackgroundImage");
        Assert.Null(GameData.initialBean.pvpDashboard.groupChestCode);
        Assert.True(GameData.actor.GetMoney(91).amount > gold);

        // No saved ladder team of three: the battle button warns, then opens the formation; its start saves the team.
        ActorPvpLadderDashboard before = GameData.initialBean.pvpDashboard;
        // With no saved team, a warning window comes before the formation.
        Click(GameSession.Field<UIButton>(ladder, "_battleBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<SmallWindowView>()));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<SmallWindowView>(), "_okBtn"));
        PlaceHeroesAndStart(3);
        // The start saved a team of exactly the three heroes placed.
        Assert.Equal(3, APIGame.viewModelManager.ladderActivatedViewModel.GetFormationData().Count);

        // The saved team is matched at once: the server opens the game and, after the search, the battle's loading starts.
        Assert.True(Host.RunUntil(() => GameSession.Shown<LadderWaitView>()));
        Assert.True(Host.RunUntil(() => GameSession.Shown<LoadingView>()));
        Assert.NotNull(LadderUtils.combatGame);
        Assert.Equal("Rival", LadderUtils.defender.name);

        // The battle is fought over the real-time channel: the player's roles on auto, the rival's turns from the server,
        // which keeps the battle too. Once the channel is lost midway: the game connects again and polls, and fights on.
        CombatProcess process = LadderBattleStarted();
        // These private fields lead to the socket. It is read before the drop so it can be checked
        // after the reconnect.
        CombatManager manager = GameSession.Field<CombatManager>(SingletonBase<CombatLogic>.GetInstance(), "_combatManager");
        CombatLadderMessage ladderMessage = GameSession.Field<CombatLadderMessage>(manager, "_ladderMessage");
        PVPSocket channel = GameSession.Field<PVPSocket>(ladderMessage, "_pvpSocket");
        // The server drops every PvP socket halfway through the battle.
        _game.Server.DropPvpSockets();
        // The game's answer: it connects again, giving the channel five seconds before it gives the match up.
        Assert.True(Host.RunUntil(() => GameSession.Field<long>(ladderMessage, "disConnectTime") != 0, 6000));
        Assert.True(Host.RunUntil(() => GameSession.Field<long>(ladderMessage, "disConnectTime") == 0, 20000));
        // The socket read before the drop is the one that must be open again.
        Assert.True(channel.IsOpen);
        PvpLadderCombatFinishResult first = LadderBattleEnded(process);
        // The first game's id is read now, before the second battle sets another.
        string firstGame = LadderUtils.GAME_ID.ToString();

        // The server's result is shown; the report's end button gave the ladder the new score, the season's battles one
        // more, and the rival's heroes killed to the day's chest.
        Assert.Equal(first.winnerId == GameData.actor.id ? 20 : -10, first.scoreChange);
        ActorPvpLadderDashboard after = GameData.initialBean.pvpDashboard;
        // From a score of 1000, that gives 1020 after a win or 990 after a loss.
        Assert.Equal(score + first.scoreChange, after.score);
        Assert.Null(after.combatGame);
        Assert.Equal(before.seasonCombatCount + 1, after.seasonCombatCount);
        // The day's kills rise by the defenders at 0 hp in the report just ended. That report is
        // read before another battle replaces it.
        Assert.Equal(before.dailyKillCount.value + CombatBridge.GetInstance().GetCombatReport().combatStatus.defenseTeam.Count(r => r.hp <= 0), after.dailyKillCount.value);

        // The second battle with the saved team. In it the emotion toggle opens the panel of the four animations and six
        // phrases; a phrase tapped is shown on the player's side and sent over the real-time channel.
        Click(GameSession.Field<UIButton>(ladder, "_battleBtn"));
        // The saved team starts the search at once, with no warning window and no formation.
        Assert.True(Host.RunUntil(() => GameSession.Shown<LadderWaitView>()));
        process = LadderBattleStarted();
        CombatUIView ui = APIGame.viewManager.GetView<CombatUIView>();
        Toggle toggle = GameSession.Field<Toggle>(ui, "_emotionToggle");
        Assert.True(toggle.gameObject.activeInHierarchy);
        // The toggle is tapped through ChessEventTests.Tap, not through Click.
        ChessEventTests.Tap(toggle.gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<EmotionView>()));
        EmotionView panel = APIGame.viewManager.GetView<EmotionView>();
        EmotionPhraseItem[] phrases = panel.GetComponentsInChildren<EmotionPhraseItem>();
        Assert.Equal(new[] { "Hello!", "Good luck!", "Well played!", "Thanks!", "Oops!", "Good game!" },
            phrases.Select(p => GameSession.Field<UIText>(p, "_text").text));
        Assert.Equal(new[] { "emotion_laugh_icon", "emotion_cry_icon", "emotion_angry_icon", "emotion_thumbs_up_icon" },
            panel.GetComponentsInChildren<EmotionAnimationItem>().Select(a => GameSession.Field<Image>(a, "_emotion").sprite.name));

        // The phrase tapped closes the panel and is said on the player's side.
        Click(phrases[2]);
        GameObject said = GameSession.Field<GameObject>(ui, "_selfEmotionRoot");
        Assert.True(Host.RunUntil(() => !GameSession.Shown<EmotionView>()
            && said.GetComponentsInChildren<UIText>().Any(t => t.name == "selfText" && t.text == "Well played!")));
        PvpLadderCombatFinishResult second = LadderBattleEnded(process);
        string secondGame = LadderUtils.GAME_ID.ToString();

        // The history lists both, the newest first; the play button of one replays its record as it was fought.
        Click(GameSession.Field<UIButton>(ladder, "_historyBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<LadderCombatHistoryView>()));
        LadderCombatHistoryView history = APIGame.viewManager.GetView<LadderCombatHistoryView>();
        List<PvpLadderCombat> combats = GameSession.Field<List<PvpLadderCombat>>(history, "_historyVos");
        // The history lists the newest game first, so the second game comes before the first.
        Assert.Equal(new[] { secondGame, firstGame }, combats.Take(2).Select(c => c.pvpGameId));
        Assert.Equal(first.scoreChange, combats[1].scoreChange);
        // The status is 1 when the player won and 2 otherwise.
        Assert.Equal(second.winnerId == GameData.actor.id ? 1 : 2, combats[0].status);
        TvideoItem row = null;
        // The row is matched by the very history entry, not by its values.
        Assert.True(Host.RunUntil(() => (row = history.GetComponentsInChildren<TvideoItem>().FirstOrDefault(i => GameSession.Field<PvpLadderCombat>(i, "_historyVo") == combats[0])) != null));
        Click(GameSession.Field<Button>(row, "_rightBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatView>(), 600));
        Assert.True(Host.RunUntil(() => GameSession.Shown<ArenaReportView>(), 20000));
        CombatReportVO record = APIGame.viewManager.GetView<ArenaReportView>().replayCombatVO.reportVo;
        // The replay ends with the status the history holds for that game.
        Assert.Equal(combats[0].status, record.combatStatus.status);
        Assert.Equal(record.combatStatus.status, CombatBridge.GetInstance().GetCombatReport().combatStatus.status);
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ArenaReportView>(), "_endButton"));
        Assert.True(Host.RunUntil(() => !GameSession.Shown<CombatView>(), 600));

        // Back in the ladder from the main city, its buttons answer.
        BackToMainCity();
        // The ladder view is fetched again after the trip to the main city, not taken from the old
        // reference.
        ladder = OpenLadder();
        Click(GameSession.Field<Button>(ladder, "_tvideoWallBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<TvideoWallView>()));
        // The pop goes back to the ladder only, so its history button can be tapped next.
        APIGame.viewManager.PopViewUntil<LadderActivatedView>();
        Click(GameSession.Field<UIButton>(ladder, "_historyBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<LadderCombatHistoryView>()));
        BackToMainCity();
    }

    private static LadderActivatedView OpenLadder()
    {
        Click(GameSession.Field<UIButton>(APIGame.viewManager.GetView<MainCityView>(), "_arena"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<LadderActivatedView>()));
        return APIGame.viewManager.GetView<LadderActivatedView>();
    }

    // A chest of the ladder's chest window opens through the server and is shown; the window comes back for another.
    private static void OpenLadderChest(string chest)
    {
        // Each call waits for the chest window again, since it comes back after every chest.
        Assert.True(Host.RunUntil(() => GameSession.Shown<LadderSeasonChestView>()));
        Click(GameSession.Field<Image>(APIGame.viewManager.GetView<LadderSeasonChestView>(), chest));
        Assert.True(Host.RunUntil(() => GameSession.Shown<OpenChestView>(), 1200));
        Host.RunUntil(() => !GameSession.Shown<HUDView>(), 300);
        // The chest view is hidden rather than popped, and the chest window comes back for the
        // next chest.
        APIGame.viewManager.HideView<OpenChestView>();
    }

    // The battle of a matched ladder game, from its loading to the player's first turn.
    private static CombatProcess LadderBattleStarted()
    {
        Assert.True(Host.RunUntil(() => LadderUtils.startCallBack));
        CombatProcess process = null;
        // The process stays null until the combat manager exists. The assignment in the condition
        // keeps it for the caller.
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatView>() && (process = BattleProcess()) != null, 600));
        CombatManager manager = GameSession.Field<CombatManager>(SingletonBase<CombatLogic>.GetInstance(), "_combatManager");
        // The wait lasts until the player's round takes touches, so taps made after the return,
        // like the emotion toggle, land.
        Assert.True(Host.RunUntil(() => manager.IsMyRound && manager.touchUIEnabled, 6000));
        return process;
    }

    // The rest of the battle on auto; the server's result is shown and the report's end button goes back to the ladder.
    private static PvpLadderCombatFinishResult LadderBattleEnded(CombatProcess process)
    {
        process.SetAutoCombat(true);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ArenaReportView>(), 20000));
        PvpLadderCombatFinishResult result = APIGame.viewManager.GetView<ArenaReportView>()._pvpLadderCombatFinishResult;
        // The report holds the very result object the process got from the server.
        Assert.Same(process.pvpLadderCombatResunt, result);
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ArenaReportView>(), "_endButton"));
        // The dashboard's combatGame is cleared only once the battle has ended.
        Assert.True(Host.RunUntil(() => GameData.initialBean.pvpDashboard.combatGame == null && GameSession.Shown<LadderActivatedView>() && !GameSession.Shown<CombatView>(), 600));
        return result;
    }

    private static CombatProcess BattleProcess()
    {
        CombatManager manager = GameSession.Field<CombatManager>(SingletonBase<CombatLogic>.GetInstance(), "_combatManager");
        // Before any battle there is no manager, and this returns null.
        return manager == null ? null : GameSession.Field<CombatProcess>(manager, "_combatProcess");
    }

    // The arena has no dashboard call of its own in this game: its dashboard came with the data after the login.
    private static void OpenArena()
    {
        APIGame.moduleManager.DispaterEventToModule("ArenaModule", "ArenaModule_show", null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ArenaMainView>()));
    }

    [Fact]
    public void TheArenaRefusesAChallengeWithNoTicketsLeftAndABoughtTicketAllowsIt()
    {
        OpenArena();
        ArenaMainView view = APIGame.viewManager.GetView<ArenaMainView>();
        // Before the test the player ranks 40 and has no challenges left.
        Assert.Equal("40", GameSession.Field<UIText>(view, "_rankingNumText").text);
        Assert.Equal("Challenges left: 0", GameSession.Field<UIText>(view, "_challengesText").text);

        // Rivals come from the server.
        Click(GameSession.Field<Button>(view, "_refreshBtn"));
        GameObject list = GameSession.Field<GameObject>(view, "_challengerList");
        // The refresh must bring exactly three rivals.
        Assert.True(Host.RunUntil(() => list.GetComponentsInChildren<ArenaTargetCard>().Length == 3));
        ArenaTargetCard target = list.GetComponentsInChildren<ArenaTargetCard>()[0];

        // All of today's challenges are spent: the challenge is refused and no formation opens.
        Assert.Equal("No challenges left today.", ToastAfter(() => Click(GameSession.Field<Button>(target, "attackBtn"))));
        // This is checked right after the toast: no formation may have opened.
        Assert.False(GameSession.Shown<FormationView>());

        // A ticket is bought with crystals.
        long crystal = GameData.actor.GetMoney(92).amount;
        // The plus button asks for confirmation before it buys the ticket.
        Click(GameSession.Field<Button>(view, "_plusBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<SmallWindowView>()));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<SmallWindowView>(), "_okBtn"));
        Assert.True(Host.RunUntil(() => GameData.actor.dailyValue.arenaTicketPurchaseCount == 1));
        // The ticket costs 10 of money 92.
        Assert.Equal(crystal - 10, GameData.actor.GetMoney(92).amount);
        Assert.Equal("Challenges left: 1", GameSession.Field<UIText>(view, "_challengesText").text);

        // With a ticket the challenge opens the formation; its start spends the ticket and the server's battle is played
        // on to its end, then reported.
        Host.RunUntil(() => !GameSession.Shown<Toast>(), 300);
        // The rival's ranking is read before the battle, which may change it.
        int rivalRanking = target._FormationVo.rivalVo.ranking;
        Click(GameSession.Field<Button>(target, "attackBtn"));
        PlaceHeroesAndStart(3);
        CombatProcess process = null;
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatView>() && (process = BattleProcess()) != null, 600));
        process.SetAutoCombat(true);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ArenaReportView>(), 20000));
        ArenaChallengeResult result = SingletonBase<CombatLogic>.GetInstance().GetArenaChallengeResult();
        // The count comes from the server's answer to the challenge.
        Assert.Equal(6, result.dashboard.record.todayChallengeCount);
        // The battle fought here on auto ends as the server's did.
        bool won = result.combat.ReportVo.combatStatus.status == 1;
        Assert.Equal(result.combat.ReportVo.combatStatus.status, CombatBridge.GetInstance().GetCombatReport().combatStatus.status);
        // A win takes the rival's ranking, e.g. 35 in place of 40; a loss keeps 40.
        Assert.Equal(won ? rivalRanking : 40, result.dashboard.record.currentRanking);
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ArenaReportView>(), "_endButton"));
        Assert.True(Host.RunUntil(() => !GameSession.Shown<CombatView>(), 600));

        // The day's chest, once its time has come, opens through the server; the history lists the challenge.
        BackToMainCity();
        OpenArena();
        view = APIGame.viewManager.GetView<ArenaMainView>();
        // This reaches the server's private arena state by reflection and sets the chest's
        // available time to 0, so the claim is allowed now.
        object commands = GameSession.Field<object>(_game.Server, "_commands");
        ((Newtonsoft.Json.Linq.JObject)commands.GetType().GetProperty("ArenaState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(commands))["chest"]["availableTime"] = 0;
        long gold = GameData.actor.GetMoney(91).amount;
        Click(GameSession.Field<Button>(view, "_claimBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<OpenChestView>(), 1200));
        Assert.True(GameData.actor.GetMoney(91).amount > gold);
        // The chest view is popped, but the arena stays for its history button.
        APIGame.viewManager.PopViewUntil<ArenaMainView>();
        Click(GameSession.Field<Button>(view, "_historyBtn"));
        // The wait lasts until the history holds at least one cell.
        Assert.True(Host.RunUntil(() => GameSession.Shown<ArenaHistoryView>() && APIGame.viewManager.GetView<ArenaHistoryView>().GetComponentsInChildren<ArenaCombatHistoryCell>().Length > 0, 1200));
        BackToMainCity();
    }

    // The rank list's group board: its info button shows the chests of the places in a group of the board's grade.
    [Fact]
    public void TheLadderGroupBoardShowsTheChestsOfItsGrade()
    {
        Click(GameSession.Field<UIButton>(APIGame.viewManager.GetView<MainCityView>(), "_pvpRankButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<RankListView>()));
        RankListView view = APIGame.viewManager.GetView<RankListView>();
        // The board's data arrives after the view opens.
        Assert.True(Host.RunUntil(() => GameSession.Field<List<RankPlayerVO>>(view, "_currentData") != null));
        // TopBtnDicts maps each top button's name to an entry whose `btn` field takes the tap.
        Component group = GameSession.Field<Component>(GameSession.Field<System.Collections.IDictionary>(view, "TopBtnDicts")[RankListView.BtnName.GroupTipBtn], "btn");
        UIEventTriggerInScrollRect.Get(group.gameObject).onClick(group.gameObject);
        // The wait covers both the switch of the rank type and the arrival of the group board's
        // data.
        Assert.True(Host.RunUntil(() => GameSession.Field<int>(view, "_rankType") == (int)RankListView.BtnName.GroupTipBtn
            && GameSession.Field<LeadingBoardVO>(APIGame.viewModelManager.rankListViewModel, "_groupLeadingBoardVO") != null));
        Click(GameSession.Field<UIButton>(view, "_infoButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<LadderGroupRuleView>()));
        int grade = APIGame.viewModelManager.rankListViewModel.myGroupGrade;
        List<RankingAwardVO> chests = GameSession.Field<List<RankingAwardVO>>(APIGame.viewManager.GetView<LadderGroupRuleView>(), "_awardVos");
        Assert.NotEmpty(chests);
        // There is one chest per reward row of the player's grade in the data.
        Assert.Equal(DataHelper.GetLadderGroupRewards().Count(r => r.ladderGrade == grade), chests.Count);
        BackToMainCity();
    }

    // The mine makes its resource on the server as the mine shows it growing: after a while away, it has more.
    [Fact]
    public void TheMineMakesItsResourceWhileThePlayerIsAway()
    {
        int first = MineResourceOnOpening();
        BackToMainCity();
        // Thread.Sleep blocks the game for three seconds of real time while the server keeps
        // making the resource.
        System.Threading.Thread.Sleep(3000);
        int second = MineResourceOnOpening();
        // After three seconds away the resource must be at least 2 higher. The message gives both
        // values when it is not.
        Assert.True(second >= first + 2, first + " then " + second);
        BackToMainCity();
    }

    // The player's resource in the mine's dashboard as the server answers it when the mine opens.
    private static int MineResourceOnOpening()
    {
        MineArenaViewModel model = APIGame.viewModelManager.mineArenaViewModel;
        // The dashboard held now is kept so the wait below can tell it apart from the one the
        // opening brings.
        ActorSegPvpDashboard shown = model.dashboard;
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<MainCityView>(), "_mineMainButton"));
        // A new dashboard object means the value returned is the server's answer to this opening.
        Assert.True(Host.RunUntil(() => model.dashboard != shown && GameSession.Shown<MineArenaView>()));
        return model.dashboard.actorState.resource;
    }

    [Fact]
    public void TheMineShowsItsStateFloorsAndDefenceHistory()
    {
        // The mine is open only to players at level 10 or above.
        Assert.True(GameData.actor.level >= 10);
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<MainCityView>(), "_mineMainButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MineArenaView>()));
        Assert.True(Host.RunUntil(() => APIGame.viewModelManager.mineArenaViewModel.dashboard != null));
        // The player's floor is between 1 and 3, inclusive.
        Assert.InRange(APIGame.viewModelManager.mineArenaViewModel.dashboard.actorState.floor, 1, 3);
        MineArenaView mine = APIGame.viewManager.GetView<MineArenaView>();

        Click(GameSession.Field<UIButton>(mine, "_lookMineListButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MineListView>()));
        APIGame.viewManager.PopViewUntil<MineArenaView>();

        Click(GameSession.Field<UIButton>(mine, "_historyButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MineHistoryView>()));
        // The history must hold game 9001 with winner 20004.
        Assert.Contains(APIGame.viewModelManager.mineArenaViewModel.mineHisTory.combatRecords, r => r.gameId == "9001" && r.winnerId == "20004");
        BackToMainCity();
    }

    // The mine battle runs on the player's device with the server's random numbers, as a story battle does; the server,
    // which fought it from the same init data, reports it as it was fought (winner, floors, what was robbed).
    [Fact]
    public void AMineBattleIsFoughtToItsEndAndItsResultShown()
    {
        // The mine's formation is kept under the story's key (site 101): the story's saved team is put back at the end.
        string formationKey = "PREFS_KEY_FORMATION_" + GameData.actorId + "_1_0";
        // null marks a key that was not there, so the cleanup deletes it instead of writing it
        // back.
        string savedFormation = PlayerPrefs.HasKey(formationKey) ? PlayerPrefs.GetString(formationKey) : null;
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<MainCityView>(), "_mineMainButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MineArenaView>()));
        MineArenaViewModel model = APIGame.viewModelManager.mineArenaViewModel;
        Assert.True(Host.RunUntil(() => model.dashboard != null));
        ActorSegPvpStateVO me = model.dashboard.actorState;
        int floor = me.floor;
        int resource = me.resource;
        int free = me.freeChallengeRemains;
        MineArenaView mine = APIGame.viewManager.GetView<MineArenaView>();
        PlunderItem digger = null;
        // The wait ends at the first item that has an opponent; the others are empty places.
        Assert.True(Host.RunUntil(() => (digger = mine.GetComponentsInChildren<PlunderItem>().FirstOrDefault(i => GameSession.Field<ActorSegPvpStateVO>(i, "opponentstateVo") != null)) != null));
        ActorSegPvpStateVO defender = GameSession.Field<ActorSegPvpStateVO>(digger, "opponentstateVo");

        Click(GameSession.Field<UIButton>(digger, "_plunderButton"));
        // With no free challenge left, a confirmation window comes before the formation.
        if (free == 0)
        {
            Assert.True(Host.RunUntil(() => GameSession.Shown<SmallWindowView>()));
            Click(GameSession.Field<Button>(APIGame.viewManager.GetView<SmallWindowView>(), "_okBtn"));
        }
        PlaceHeroesAndStart(3);

        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatView>(), 600));
        Assert.True(Host.RunUntil(() => GameSession.Shown<ArenaReportView>(), 20000));
        MineCombatStartData battle = APIGame.viewManager.GetView<ArenaReportView>().mineCombatStartData;
        // A status of 1 means the player won.
        bool won = CombatBridge.GetInstance().GetCombatReport().combatStatus.status == 1;
        Assert.Equal(defender.actor.id, battle.summaryVo.defender.id);
        Assert.Equal(won ? GameData.actor.id.ToString() : defender.actor.id, battle.summaryVo.winnerId);
        Assert.Equal(floor, battle.summaryVo.preFloor);
        // A win moves the player to the lower of the two floors. From floor 3 against a defender
        // on 1 that is 1; against a defender on 3 it stays 3. A loss keeps the floor.
        Assert.Equal(won ? System.Math.Min(floor, defender.floor) : floor, battle.summaryVo.postFloor);
        IconText up = GameSession.Field<IconText>(APIGame.viewManager.GetView<ArenaReportView>(), "_playerUpRank");
        Assert.Equal(won, up.gameObject.activeSelf);
        // The text ends with the floors gained, e.g. "\n2" from 3 to 1, or "\n0" after a loss.
        Assert.EndsWith("\n" + (floor - battle.summaryVo.postFloor), up.text);

        // The report's end button goes back to the mine, whose state is the server's after the battle.
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ArenaReportView>(), "_endButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MineArenaView>() && !GameSession.Shown<CombatView>(), 600));
        // The mine's dashboard can arrive after the view, so the test waits for it to match the
        // summary.
        Assert.True(Host.RunUntil(() => model.dashboard.actorState.floor == battle.summaryVo.postFloor
            && model.dashboard.actorState.resource >= resource + battle.summaryVo.robResource));
        // One free challenge is spent: 2 becomes 1, and 0 stays 0.
        Assert.Equal(System.Math.Max(free - 1, 0), model.dashboard.actorState.freeChallengeRemains);
        BackToMainCity();
        // The story's team is put back exactly as it was before the test.
        if (savedFormation == null)
        {
            PlayerPrefs.DeleteKey(formationKey);
        }
        else
        {
            PlayerPrefs.SetString(formationKey, savedFormation);
        }
    }

    [Fact]
    public void TheVideoWallListsReplaysAndALikeIsCounted()
    {
        // The wall is opened through its view model rather than from the main city.
        APIGame.viewModelManager.tvideoWallViewModel.OpenTvideoWall();
        Assert.True(Host.RunUntil(() => GameSession.Shown<TvideoWallView>()));
        TvideoWallView wall = APIGame.viewManager.GetView<TvideoWallView>();
        // Only rows holding a replay count; the others are empty.
        System.Func<TvideoItem[]> rows = () => wall.GetComponentsInChildren<TvideoItem>().Where(i => GameSession.Field<ReplayInfoVO>(i, "_replayVo") != null).ToArray();
        Assert.True(Host.RunUntil(() => rows().Length == 1));
        TvideoItem item = rows()[0];
        // The state text is 3 before the like and 4 after it.
        Assert.Equal("3", GameSession.Field<UIText>(item, "_stateText").text);
        Assert.Equal("Rival", GameSession.Field<UIText>(item, "_nameText").text);

        Click(GameSession.Field<Button>(item, "_leftBtn"));
        Assert.True(Host.RunUntil(() => rows().Any(i => GameSession.Field<UIText>(i, "_stateText").text == "4")));
        // The replay of id 5001 is marked as liked.
        Assert.True(APIGame.viewModelManager.tvideoWallViewModel.GetReplayVo(5001).liked);

        // The play button plays the recorded battle to its end from its record; the replay is marked seen.
        Click(GameSession.Field<Button>(rows()[0], "_rightBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatView>(), 600));
        Assert.True(Host.RunUntil(() => GameSession.Shown<ArenaReportView>(), 20000));
        CombatReportVO record = APIGame.viewManager.GetView<ArenaReportView>().replayCombatVO.reportVo;
        Assert.True(record.combatStatus.over);
        Assert.Equal(record.combatStatus.status, CombatBridge.GetInstance().GetCombatReport().combatStatus.status);
        // The replayed mark may come after the report, so the test waits for it.
        Assert.True(Host.RunUntil(() => APIGame.viewModelManager.tvideoWallViewModel.GetReplayVo(5001).replayed));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ArenaReportView>(), "_endButton"));
        Assert.True(Host.RunUntil(() => !GameSession.Shown<CombatView>(), 600));
        BackToMainCity();
    }
}
