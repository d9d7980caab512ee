/*
 * Exercises the booted game's framework through the shared BootedGame fixture. Each test starts at
 * the main city, presses buttons by calling their trigger delegates directly, reads private fields
 * by reflection with GameSession.Field, and runs frames with Host.RunUntil until a view is shown
 * or a model changes. The constructor and BackToMainCity return the view stack to the main city at
 * each test's start and end. Two tests, decoding and notification, touch no view at all.
 */
using System.Collections;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The framework the jobs rest on: server JSON decoded by a model's own converter, a model's notice reaching a view
// model, a toast shown over another, a view handed what it takes, and the engine stand-in's UI objects and placeholders.
[Collection("game")]
public class FrameworkTests
{
    private readonly BootedGame _game;

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. It waits up to
    /// 300 frames for the HUD view to close, pops every view above the main city, then runs 5 idle
    /// frames, since a condition that never holds makes RunUntil just spend its frame count.
    /// </summary>
    public FrameworkTests(BootedGame game)
    {
        _game = game;
        Assert.True(_game.InMainCity);
        Host.RunUntil(() => !GameSession.Shown<HUDView>(), 300);
        APIGame.viewManager.PopViewUntil<MainCityView>();
        Host.RunUntil(() => false, 5);
    }

    private static MainCityView City
    {
        get { return APIGame.viewManager.GetView<MainCityView>(); }
    }

    /// <summary>
    /// The handler is invoked with the button's own GameObject, bypassing Unity's event system;
    /// ClickInScroll does the same for items inside a scroll rect, which carry
    /// UIEventTriggerInScrollRect instead.
    /// </summary>
    private static void Click(Component button)
    {
        UIEventTrigger.Get(button.gameObject).onClick(button.gameObject);
    }

    private static void ClickInScroll(Component button)
    {
        UIEventTriggerInScrollRect.Get(button.gameObject).onClick(button.gameObject);
    }

    /// <summary>
    /// Null when no toast is shown, so callers can poll for a toast's arrival or tell one toast's
    /// text from another's.
    /// </summary>
    private static string ToastText()
    {
        return GameSession.Shown<Toast>() ? GameSession.Field<UIText>(APIGame.viewManager.GetView<Toast>(), "_text").text : null;
    }

    private static PlayerInfoView OpenProfile()
    {
        Click(GameSession.Field<Button>(City, "_heroInfo"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<PlayerInfoView>()));
        return APIGame.viewManager.GetView<PlayerInfoView>();
    }

    private static void BackToMainCity()
    {
        // RunUntilMainCity asserts that both the main city and its header show within 6000 frames.
        Host.RunUntil(() => !GameSession.Shown<HUDView>(), 300);
        APIGame.viewManager.PopViewUntil<MainCityView>();
        Assert.True(GameSession.RunUntilMainCity());
    }

    [Fact]
    public void ActorChangesAreDecodedByTheirOwnConverter()
    {
        ActorChanges changes = JSON.Decode<ActorChanges>(
            "{\"money\":{\"91\":120},\"attributes\":{\"3\":{\"1\":5,\"8\":\"US\",\"4\":9}}}");

        // Attribute 3 holds values of mixed types: key 1 decodes to the long 5 and key 8 to the
        // string "US", while key 4 reads as null even though the JSON holds 9 there.
        Assert.Equal(120L, changes.money[91]);
        Assert.Equal(5L, changes.attributes[3][1]);
        Assert.Equal("US", changes.attributes[3][8]);
        Assert.Null(changes.attributes[3][4]);
    }

    [Fact]
    public void AModelsNoticeReachesTheViewModelThatIsInterested()
    {
        PrizeViewModel prize = APIGame.viewModelManager.prizeViewModel;
        int changes = 0;
        prize.ChangeHandler += () => changes++;

        // Only the prize dashboard notice must reach the prize view model; the check-in notice,
        // sent with null, must not, so the count stays at 1.
        GameData.actor.Notify("Actor_prizeDashBoard_updated", new ActorPrizeDashboard());
        GameData.actor.Notify("Actor_checkin_updated", null);

        Assert.Equal(1, changes);
    }

    [Fact]
    public void AGiftCodesRefusalShownWhileAnotherToastIsShownReplacesIt()
    {
        ClickInScroll(GameSession.Field<Component>(OpenProfile(), "_giftCodeButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<GiftCodeView>()));
        GiftCodeView view = APIGame.viewManager.GetView<GiftCodeView>();
        InputField input = GameSession.Field<InputField>(view, "_giftCodeInput");
        // An earlier toast is allowed to clear first, so the first toast read below is this view's
        // own.
        Host.RunUntil(() => !GameSession.Shown<Toast>(), 300);

        // A blank code is refused at once, with no waiting, by GIFTCODE_VIEW_003; the unknown
        // code's refusal arrives later from the server and must replace that toast rather than
        // wait behind it.
        input.text = " ";
        Click(GameSession.Field<UIButton>(view, "_okButton"));
        Assert.Equal(APIGame.LOC_TEXT("GIFTCODE_VIEW_003"), ToastText());
        input.text = "NOSUCHCODE";
        Click(GameSession.Field<UIButton>(view, "_okButton"));
        Assert.True(Host.RunUntil(() => ToastText() is string shown && shown != APIGame.LOC_TEXT("GIFTCODE_VIEW_003")));
        Assert.Equal(APIGame.LOC_TEXT("GIFTCODE_VIEW_005"), ToastText());
        BackToMainCity();
    }

    [Fact]
    public void AHerosDetailOpensFromTheBattlesTurnOrder()
    {
        Click(GameSession.Field<UIButton>(City, "_trainingGrounds"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<TrainingGroundsView>(), 600));
        TrainItem quest = null;
        Assert.True(Host.RunUntil(() => (quest = APIGame.viewManager.GetView<TrainingGroundsView>().GetComponentsInChildren<TrainItem>(true)
            .FirstOrDefault(t => t.actorSite != null)) != null, 600));
        UIEventTriggerInScrollRect.Get(quest.gameObject).onClick(quest.gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<TrainingGroundsHeroQuestView>(), 600));
        // The combat needs a FightMap child under FightContainer; an empty one is added when the
        // scene has none.
        GameObject container = GameObject.Find("FightContainer");
        if (container.transform.Find("FightMap") == null)
        {
            new GameObject("FightMap").transform.SetParent(container.transform, false);
        }
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<TrainingGroundsHeroQuestView>(), "_challengeButton"));
        CombatLogic logic = SingletonBase<CombatLogic>.GetInstance();
        // The hero info is reachable only once the combat manager exists and showHeroInfoAble is
        // true.
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatView>() && GameSession.Field<CombatManager>(logic, "_combatManager") != null
            && logic.showHeroInfoAble(), 1200));

        // The info button of the first hero in the turn order.
        object hero = GameSession.Field<IDictionary>(APIGame.viewManager.GetView<CombatUIView>(), "_seqDic").Values.Cast<object>()
            .First(s => s.GetType().Name == "HeroSequence");
        ClickInScroll(GameSession.Field<UIComponents>(hero, "uiComponents").buttons[1]);
        Assert.True(Host.RunUntil(() => GameSession.Shown<MercenaryDetailVIew>()));
        MercenaryDetailVIew detail = APIGame.viewManager.GetView<MercenaryDetailVIew>();
        // The role is looked up by the sequence element's id, and the detail's hero must match it.
        CombatRoleData role = GameSession.Field<CombatManager>(logic, "_combatManager")
            .GetRoleById(GameSession.Field<CombatSerialElementVO>(hero, "combatSerialElementVo").id).roleData;
        Assert.Equal(HeroDetailVO.GetHeroDetail(role).name, GameSession.Field<HeroDetailVO>(detail, "_heroDetailVo").name);
        // The name line ends with a space, the level, a space and the name, e.g. level 3 and
        // "Goblin" give "... 3 Goblin".
        Assert.EndsWith(" " + role.level + " " + HeroDetailVO.GetHeroDetail(role).name, GameSession.Field<UIText>(detail, "_nameText").text);

        // The battle is left from its settings and reported lost, the quest still to be won (another test wins it).
        APIGame.viewManager.HideView<MercenaryDetailVIew>();
        // The third button of the combat UI opens the settings view.
        Click(APIGame.viewManager.GetView<CombatUIView>().GetComponent<UIComponents>().buttons[2]);
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatSetingView>()));
        Click(GameSession.Field<Component>(APIGame.viewManager.GetView<CombatSetingView>(), "_quitButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<SmallWindowView>()));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<SmallWindowView>(), "_okBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatReportView>(), 600));
        UIEventTrigger.Get(GameSession.Field<Button>(APIGame.viewManager.GetView<CombatReportView>(), "_endButton").gameObject).onClick(null);
        Assert.True(Host.RunUntil(() => !GameSession.Shown<CombatView>(), 600));
        BackToMainCity();
    }

    [Fact]
    public void TheMinesResourceRisesEachSecondWithARisingNumber()
    {
        Click(GameSession.Field<Button>(City, "_mineMainButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MineArenaView>()));
        MineArenaViewModel model = APIGame.viewModelManager.mineArenaViewModel;
        // The dashboard must be loaded and have no chest pending before the resource is read.
        Assert.True(Host.RunUntil(() => model.dashboard != null && model.dashboard.chest == null));
        Transform numbers = GameSession.Field<UIText>(APIGame.viewManager.GetView<MineArenaView>(), "_kuangNumText").transform.parent;
        int resource = model.dashboard.actorState.resource;
        // The cast applies to resourceSpeed before the integer division, so a speed of 150 gives
        // 150 / 60 = 2 in the text.
        string rise = APIGame.LOC_TEXT("MINE_ARENA_017", (int)model.dashboard.actorState.resourceSpeed / 60);

        Assert.True(Host.RunUntil(() => model.dashboard.actorState.resource > resource, 300));
        // Only a UIText under the counter's parent with that exact text and a RectTransform
        // counts.
        Assert.Contains(numbers.GetComponentsInChildren<UIText>(), t => t.text == rise && t.transform is RectTransform);
        BackToMainCity();
    }

    [Fact]
    public void TheLaddersGradesOpenFromItsScoreAwards()
    {
        Click(GameSession.Field<UIButton>(City, "_arena"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<LadderActivatedView>()));
        Component awards = GameSession.Field<Component>(APIGame.viewManager.GetView<LadderActivatedView>(), "_scoreAwardImg");
        // The award image's click handler is set some frames later, so it is polled until set
        // before the click.
        Assert.True(Host.RunUntil(() => UIEventTrigger.Get(awards.gameObject).onClick != null));
        Click(awards);

        Assert.True(Host.RunUntil(() => GameSession.Shown<LadderActorGradeView>()));
        LadderGradeCell[] grades = null;
        // Only cells already bound to a GradeVO count; at least one must appear.
        Assert.True(Host.RunUntil(() => (grades = APIGame.viewManager.GetView<LadderActorGradeView>().GetComponentsInChildren<LadderGradeCell>()
            .Where(c => GameSession.Field<GradeVO>(c, "_gradeVo") != null).ToArray()).Length > 0));
        BackToMainCity();
    }
}
