using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Jobs 26, 27 and 31: auto-chess, events and tournaments, the tutorial.
[Collection("game")]
public class ChessEventTests
{
    private readonly BootedGame _game;

    public ChessEventTests(BootedGame game)
    {
        _game = game;
        // The boot scene's click mask, which the auto-chess fight screen finds by name (see the report: Host.Boot).
        if (GameObject.Find("ClickMask") == null)
        {
            new GameObject("ClickMask", typeof(RectTransform)).AddComponent<ClickMask>();
        }
        // The front canvas's scaler, whose reference size the fight screen sets (see the report: Host.Boot).
        if (BaseView.FrontUiCanvas.GetComponent<UnityEngine.UI.CanvasScaler>() == null)
        {
            BaseView.FrontUiCanvas.gameObject.AddComponent<UnityEngine.UI.CanvasScaler>();
        }
    }

    private static AutoChessViewModel Chess
    {
        get { return APIGame.viewModelManager.autoChessViewModel; }
    }

    private static AutoChessStatusVO ChessStatus
    {
        get { return Chess.autoChessStatusVo; }
    }

    private static void BackToMainCity()
    {
        APIGame.viewManager.PopViewUntil<MainCityView>();
        Assert.True(GameSession.RunUntilMainCity());
    }

    // Opens the mode and starts the training match: robots fill the room, the battle starts in its preparing phase.
    private static void StartRobotBattle()
    {
        Chess.OpenAutoChess();
        Assert.True(Host.RunUntil(() => GameSession.Shown<AutoChessMainView>()));
        AutoChessMainView main = APIGame.viewManager.GetView<AutoChessMainView>();
        UIEventTrigger.Get(GameSession.Field<UIButton>(main, "_trainingBtn")).onClick(null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<AutoChessFightView>()));
        Assert.Equal(AutoChessStatus.BATTLE, ChessStatus.status);
        Assert.Equal(BattleStatus.PREPARING, ChessStatus.battle.status);
    }

    [Fact]
    public void AutoChessMatchesCombinesAndEndsWithTheTotals()
    {
        Assert.True(_game.InMainCity);
        Chess.OpenAutoChess();
        Assert.True(Host.RunUntil(() => GameSession.Shown<AutoChessMainView>()));
        Assert.False(AutoChessViewModel.GUIDE_TAG);
        AutoChessMainView main = APIGame.viewManager.GetView<AutoChessMainView>();
        Assert.Equal("Score: 0", GameSession.Field<UIText>(main, "_levelScoreText").text);

        // Matching: the room fills with the polls, then the battle starts.
        UIEventTrigger.Get(GameSession.Field<UIButton>(main, "_matchBtn")).onClick(null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<AutoChessFightView>()));
        Assert.Equal(4, ChessStatus.battle.players.Count);
        Assert.Equal(1, ChessStatus.battle.round);
        BattlePlayerVO me = ChessStatus.mySelfBattlePlayerVo;
        Assert.Equal(new[] { 201, 201, 201 }, me.handCards.Select(c => c.prototypeId).ToArray());

        // The three Goblins make a Goblin of two stars; it goes onto the board.
        CombinableInfo info = AutoChessViewModel.CalculateCombinableInfo(me.handCards.ToArray(), new BattleCardVO[0]);
        Assert.Equal(3, info.combinable.Count);
        var combine = new CombineCard { actorId = GameData.actorId.ToString(), formulaId = 1, materialIds = me.handCards.Select(c => c.id).ToList() };
        Chess.AutoChessCombineCard(combine);
        Assert.True(Host.RunUntil(() => ChessStatus.mySelfBattlePlayerVo.handCards.Count == 1));
        BattleCardVO goblin = ChessStatus.mySelfBattlePlayerVo.handCards[0];
        Assert.Equal(202, goblin.prototypeId);
        Chess.AutoChessMoveCard(MoveCard.Initialize(GameData.actorId, goblin.id, new Vector2(0, 1)));
        Assert.True(Host.RunUntil(() => ChessStatus.mySelfBattlePlayerVo.formation.Count == 1));

        // Ready: the robots are too, the fight is started (the fight itself is the battle tests').
        AutoChessFightView fight = APIGame.viewManager.GetView<AutoChessFightView>();
        GameUtil.OpenAutoChessReadyWarning(false);
        UIEventTrigger.Get(GameSession.Field<UIButton>(fight, "_readyBtn")).onClick(null);
        Assert.True(Host.RunUntil(() => ChessStatus.battle.status != BattleStatus.PREPARING));
        Assert.NotNull(ChessStatus.lastCombatResult);
        // The fight shows the two formations' monsters: the Goblin of the player among them.
        var roles = GameSession.Field<System.Collections.Generic.Dictionary<int, RoleBase>>(fight, "_roleBasesDic");
        Assert.True(Host.RunUntil(() => roles.ContainsKey(goblin.id)));

        // Surrender: the battle is over and the totals show the player's rank.
        Chess.AutoChessSurrender();
        Assert.True(Host.RunUntil(() => GameSession.Shown<AutoChessTotalReport>()));
        Assert.Equal(BattleStatus.OVER, ChessStatus.battle.status);
        Assert.Equal(4, ChessStatus.mySelfBattlePlayerVo.finalRank);
        BackToMainCity();
    }

    [Fact]
    public void AutoChessPreparingTimesOutAndTheServerReadiesThePlayer()
    {
        Assert.True(_game.InMainCity);
        StartRobotBattle();
        Assert.False(ChessStatus.mySelfBattlePlayerVo.handsOff);

        // The player does nothing: when the preparing time is out the server makes him ready and the fight starts.
        // Meanwhile the fight screen's clock, its phase time out, checks the state each second: the battle stays polled
        // by one chain, whose answers come at most one a frame.
        int frame = -1, inFrame = 0, most = 0;
        System.Action onChange = () => { inFrame = Time.frameCount == frame ? inFrame + 1 : 1; frame = Time.frameCount; most = System.Math.Max(most, inFrame); };
        Chess.AutoChessDataChange += onChange;
        Assert.True(Host.RunUntil(() => ChessStatus.battle.status != BattleStatus.PREPARING, 100000));
        Chess.AutoChessDataChange -= onChange;
        Assert.Equal(1, most);
        Assert.True(ChessStatus.mySelfBattlePlayerVo.handsOff);
        Assert.Empty(ChessStatus.mySelfBattlePlayerVo.formation);
        Assert.False(ChessStatus.lastCombatResult.combatStatus.win);

        Chess.AutoChessSurrender();
        Assert.True(Host.RunUntil(() => GameSession.Shown<AutoChessTotalReport>()));
        BackToMainCity();
    }

    private static ActivityChallengeView OpenEvents()
    {
        MainCityView city = APIGame.viewManager.GetView<MainCityView>();
        UIEventTrigger.Get(GameSession.Field<UIButton>(city, "_weeklyActivityButton")).onClick(null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ActivityChallengeView>()));
        return APIGame.viewManager.GetView<ActivityChallengeView>();
    }

    // A tap on a row of the event list (sorted newest first: 1 Classic Challenge, 2 Champions Cup, 3 Goblin Week).
    private static void TapEvent(ActivityChallengeView view, int row)
    {
        TableViewCell cell = view.GetCellForRowInTableView(GameSession.Field<TableView>(view, "_tableView"), row);
        UIEventTrigger.Get(cell.gameObject).onClick(cell.gameObject);
    }

    private static ActorPvpEventVO Event(int id)
    {
        return GameData.initialBean.pvpEventDashboard.record.events[id];
    }

    [Fact]
    public void EventsListAChallengeIsEnteredItsChestOpensAndTheHistoryShows()
    {
        Assert.True(_game.InMainCity);
        ActivityChallengeView list = OpenEvents();
        Assert.Equal(3, GameSession.Field<int>(list, "_rowNum"));

        // The classic challenge is entered with the free chance: its screen shows the lives.
        TapEvent(list, 0);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ActivityChallengeDetailView>()));
        ActivityChallengeDetailView detail = APIGame.viewManager.GetView<ActivityChallengeDetailView>();
        Assert.Equal("Classic Challenge", GameSession.Field<UIText>(detail, "_titleText").text);
        UIEventTrigger.Get(GameSession.Field<UIButton>(detail, "_joinButton")).onClick(null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ActivityClassicChallengeView>()));
        ActivityClassicChallengeView challenge = APIGame.viewManager.GetView<ActivityClassicChallengeView>();
        Assert.Equal("3/3", GameSession.Field<UIText>(challenge, "_lifeText").text);
        Assert.Equal(1, Event(1).ticketStatus);

        // The challenge's battle: the formation button forms a team of three on the event's battlefield; its start finds a
        // rival, and the battle is fought over the real-time channel to its report, which counts the combat for the event.
        UIEventTrigger.Get(GameSession.Field<UIButton>(challenge, "_formatBtn")).onClick(null);
        Transform fight = GameObject.Find("FightContainer").transform;
        if (fight.Find("FightMap") == null)
        {
            new GameObject("FightMap").transform.SetParent(fight, false);
        }
        Assert.True(Host.RunUntil(() => GameSession.Shown<FormationView>()));
        FormationView formation = APIGame.viewManager.GetView<FormationView>();
        Assert.True(Host.RunUntil(() => formation.GetComponentsInChildren<FormationHeroItem>().Count(h => h.heroCardVo != null) >= 3));
        foreach (FormationHeroItem hero in formation.GetComponentsInChildren<FormationHeroItem>().Where(h => h.heroCardVo != null).Take(3))
        {
            UIEventTriggerInScrollRect.Get(hero.gameObject).onClick(hero.gameObject);
        }
        UIEventTrigger.Get(GameSession.Field<UIButton>(formation, "_startButton")).onClick(null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<LadderWaitView>()));
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatView>() && LadderUtils.startCallBack, 6000));
        Assert.Equal(CombatConstant.COMBAT_TYPE_WEEKLY_EVENT, LadderUtils.combatGame.game.type);
        CombatManager manager = GameSession.Field<CombatManager>(CombatLogic.GetInstance(), "_combatManager");
        Assert.True(Host.RunUntil(() => manager.IsMyRound && manager.touchUIEnabled, 6000));
        GameSession.Field<CombatProcess>(manager, "_combatProcess").SetAutoCombat(true);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ArenaReportView>(), 20000));
        PvpEventCombatFinishResultVO result = APIGame.viewManager.GetView<ArenaReportView>()._pvpEventCombatFinishResultVO;
        ActorPvpEventVO fought = result.dashboard.record.events[1];
        Assert.Equal(1, fought.combatCount);
        Assert.Equal(result.winnerId == GameData.actor.id ? new[] { 1, 3 } : new[] { 0, 2 }, new[] { fought.credit, fought.life });
        UIEventTrigger.Get(GameSession.Field<Button>(APIGame.viewManager.GetView<ArenaReportView>(), "_endButton")).onClick(null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ActivityClassicChallengeView>() && !GameSession.Shown<CombatView>()));
        Assert.Equal(fought.life + "/3", GameSession.Field<UIText>(challenge, "_lifeText").text);
        Assert.Equal("1", GameSession.Field<UIText>(challenge, "_combatCountText").text);
        APIGame.viewManager.PopViewUntil<ActivityChallengeView>();

        // Last week's event ended with a chest: opened, its gold is the player's.
        long gold = GameData.actor.GetMoney(91).amount;
        TapEvent(list, 2);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ActivityClassicChallengeView>()));
        challenge = APIGame.viewManager.GetView<ActivityClassicChallengeView>();
        UIEventTrigger.Get(GameSession.Field<UIButton>(challenge, "_chestBtn")).onClick(null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ActivityChestView>()));
        UIEventTrigger.Get(GameSession.Field<Image>(APIGame.viewManager.GetView<ActivityChestView>(), "_chestBg")).onClick(null);
        Assert.True(Host.RunUntil(() => GameData.actor.GetMoney(91).amount == gold + 150 && GameSession.Shown<ActivityChallengeView>()));
        Assert.Null(Event(3).chest);

        // The event combats of the player.
        list = APIGame.viewManager.GetView<ActivityChallengeView>();
        UIEventTrigger.Get(GameSession.Field<UIButton>(list, "_historyButton")).onClick(null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ActivityEventHistoryView>()));

        // The Twitch tournaments: the access code opens their list.
        APIGame.viewManager.PopViewUntil<ActivityChallengeView>();
        GameSession.Field<InputField>(list, "_inputCodeField").text = "TWITCH";
        UIEventTrigger.Get(GameSession.Field<UIButton>(list, "_enterBtn")).onClick(null);
        Assert.True(Host.RunUntil(() => GameSession.Field<GameObject>(list, "_turnamentListObj").activeSelf));
        UIEventTrigger.Get(GameSession.Field<UIButton>(list, "_tournamentBtn")).onClick(null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<TournamentListView>()));
        BackToMainCity();
    }

    [Fact]
    public void ALockedEventCannotBeEntered()
    {
        Assert.True(_game.InMainCity);
        ActivityChallengeView list = OpenEvents();
        TapEvent(list, 1);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ActivityChallengeDetailView>()));
        ActivityChallengeDetailView detail = APIGame.viewManager.GetView<ActivityChallengeDetailView>();
        UIButton join = GameSession.Field<UIButton>(detail, "_joinButton");
        Assert.False(join.interactable);
        Assert.Equal("Reach level 20 to enter.", GameSession.Field<UIText>(detail, "_bottomText").text);

        // The tap asks nothing; the server refuses the entry too.
        UIEventTrigger.Get(join).onClick(null);
        bool joined = false;
        APIGame.viewModelManager.activityChallengeViewModel.JoinPvpEvent(Event(2), true, vo => joined = true);
        Host.RunUntil(() => false, 60);
        Assert.False(joined);
        Assert.Equal(0, Event(2).ticketStatus);

        // No rival is found for an event not entered: the server refuses the match.
        ActivityChallengeViewModel events = APIGame.viewModelManager.activityChallengeViewModel;
        bool? matched = null;
        System.Action<bool, int> onMatch = (found, face) => matched = found;
        events.BasicMatchCompleted += onMatch;
        events.SendPvpEventMatch(Event(2), new FormationVO { siteId = Event(2).siteId, attackForm = new System.Collections.Generic.List<FormationUnit>() });
        Assert.True(Host.RunUntil(() => matched != null));
        events.BasicMatchCompleted -= onMatch;
        Assert.False(matched.Value);
        Assert.Null(GameData.initialBean.pvpEventDashboard.combatGame);
        BackToMainCity();
    }

    // A tap as the event system gives it: every click handler of the object (the guide marks its target first).
    internal static void Tap(GameObject go)
    {
        foreach (IPointerClickHandler handler in go.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.gameObject == go).OfType<IPointerClickHandler>().ToList())
        {
            handler.OnPointerClick(new PointerEventData(null));
        }
    }

    [Fact]
    public void TheTutorialOfANewPlayerRunsItsStepsAndSavesItsProgress()
    {
        Assert.True(_game.InMainCity);
        // The battle board of the scene, which the boot scene lacks (as BattleTests.EnsureBoard).
        Transform fight = GameObject.Find("FightContainer").transform;
        if (fight.Find("FightMap") == null)
        {
            new GameObject("FightMap").transform.SetParent(fight, false);
        }
        // A new guest's login: the guide starts at its first step.
        StartTests.SignInAsNewGuest(() => GameSession.Shown<TalkView>());
        GameObject talk = GameObject.Find("TalkPanel/images0");
        Assert.True(Host.RunUntil(() => talk.tag == GuideManager.CLICK_TAG));
        Tap(talk);
        Assert.True(Host.RunUntil(() => GameSession.Shown<IntroView>()));
        Assert.Equal(1, GameData.actor.actorStatus.guideIndex);
        Assert.Equal("Your heroes", GameSession.Field<Text>(APIGame.viewManager.GetView<IntroView>(), "title").text);

        GameObject button = GameObject.Find("IntroPanel/buttons0");
        Assert.True(Host.RunUntil(() => button.tag == GuideManager.CLICK_TAG));
        Tap(button);

        // The guided battle: on the player's turn the guide points at the goblin; the tap plays the recorded attack.
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatView>() && GameData.actor.actorStatus.guideIndex == 2, 600));
        CombatLogic logic = CombatLogic.GetInstance();
        Assert.True(Host.RunUntil(() => GameSession.Field<GameObject>(GuideManager.eventGo.GetComponent<GuideManager>(), "mask").activeSelf, 3000));
        CombatManager manager = GameSession.Field<CombatManager>(logic, "_combatManager");
        // A tap on another cell (a step of the hero) is kept from the battle: the player still decides.
        TapCell(logic, 1, 2);
        Host.RunUntil(() => false, 30);
        Assert.True(manager.touchUIEnabled);
        TapCell(logic, 3, 3);
        // The battle is won and left; the guide saves its step and goes on with a talk.
        Assert.True(Host.RunUntil(() => GameSession.Shown<TalkView>() && !GameSession.Shown<CombatView>(), 3000));
        Assert.Equal(3, GameData.actor.actorStatus.guideIndex);
        Assert.Equal(CombatConstant.COMBAT_OVER_ATTACKER_WIN, GameSession.Field<CombatActionCombatOverVO>(manager, "_combatOverVO").status);
        talk = GameObject.Find("TalkPanel/images0");
        Assert.True(Host.RunUntil(() => talk.tag == GuideManager.CLICK_TAG));
        Tap(talk);

        // After a moment the nameless player is asked for a name: the name given ends the guide.
        Assert.True(Host.RunUntil(() => GameSession.Shown<ChangeNameView>()));
        Assert.Equal(4, GameData.actor.actorStatus.guideIndex);
        UIComponents rename = APIGame.viewManager.GetView<ChangeNameView>().GetComponent<UIComponents>();
        rename.inputs[0].text = "Newcomer";
        UIEventTrigger.Get(rename.buttons[1].gameObject).onClick(rename.buttons[1].gameObject);
        Assert.True(Host.RunUntil(() => GuideManager.guideIndexIsOver && !GameSession.Shown<ChangeNameView>()));
        Assert.Equal("Newcomer", GameData.actor.name);

        // The progress is the server's: the actor it sends back has finished the guide.
        Assert.Equal(-1, SyncedStatus().guideIndex);

        // The player's first entry of auto-chess: the mode's guide shows its first state and talks; then the handbook's
        // card goes to the handbook button, whose tap ends the guide, and its end is saved.
        Chess.OpenAutoChess();
        Assert.True(Host.RunUntil(() => GameSession.Shown<AutoChessMainView>() && GameSession.Shown<TalkView>()));
        Assert.True(AutoChessViewModel.GUIDE_TAG);
        Assert.Same(GameData.autoChessGuideData[0], ChessStatus);
        Assert.Equal("Newcomer", ChessStatus.actorInfo.name);
        talk = GameObject.Find("TalkPanel/images0");
        Assert.True(Host.RunUntil(() => talk.tag == GuideManager.CLICK_TAG));
        Tap(talk);
        GameObject handbook = GameObject.Find("AutoGameMainPanel/buttons3");
        Assert.True(Host.RunUntil(() => handbook.tag == GuideManager.CLICK_TAG));
        Tap(handbook);
        Assert.True(Host.RunUntil(() => !AutoChessViewModel.GUIDE_TAG && GameSession.Shown<AutoChessMapView>()));
        Assert.True(SyncedStatus().hasPassedAutoChessGuide);
        StartTests.SignInAsSeededPlayer();
    }

    // A touch of the battle board on the cell, as the fight camera's touch gives it: the finger where the camera shows
    // the cell, the camera's ray through that point met on the board's plane (as CombatView turns a touch).
    private static void TapCell(CombatLogic logic, int x, int y)
    {
        Camera camera = logic.FightCamera;
        Transform board = logic.CombatMap.fightCellContainer;
        Vector3 screen = camera.WorldToScreenPoint(board.TransformPoint(logic.GetHexPos(x, y)));
        Vector3 near = camera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 1f));
        Vector3 direction = camera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 2f)) - near;
        Vector3 normal = board.TransformPoint(Vector3.up) - board.position;
        float along = Vector3.Dot(direction, normal);
        Vector3 position = along == 0f ? -Vector3.one : near + direction * (Vector3.Dot(board.position - near, normal) / along);
        logic.ClickCombatView(position, TouchType.Touch_begin);
        logic.ClickCombatView(position, TouchType.Touch_end);
    }

    // The actor's status as the server keeps it.
    private static ActorStatus SyncedStatus()
    {
        Actor synced = null;
        GameService.SyncActorData(response => synced = (response.message as Result<Actor>).result);
        Assert.True(Host.RunUntil(() => synced != null));
        return synced.actorStatus;
    }
}
