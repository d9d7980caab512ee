/*
 * Drives the heroes screens the way a player would and checks what each one shows against the
 * actor data in GameData. Each test calls StartInTheMainCity first, then opens a view in one of
 * three ways: a heroes-module event, a direct ShowView, or a tapped button. It waits for the view
 * with Host.RunUntil and reads its private widgets through GameSession.Field. The upgrade and
 * exchange tests record cards, money, exp or guild points beforehand and compare them once the
 * change shows up in GameData. Every test ends by popping back to the main city, so the next test
 * in the shared "game" collection starts there.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The heroes: the hero list, a hero's detail, an upgrade (and one the player cannot afford), a new hero's summon, an exchange.
[Collection("game")]
public class HeroTests
{
    /// <summary>
    /// The booted game shared by every test of the "game" collection; only its InMainCity flag is
    /// read here.
    /// </summary>
    private readonly BootedGame _game;

    public HeroTests(BootedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TheHeroListShowsThePlayersHeroes()
    {
        StartInTheMainCity();
        // Opens the list through the heroes module's show event, with no argument, instead of a
        // tap.
        APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroesModule_show", null);

        HeroesView view = null;
        // The assignment inside the lambda keeps the view for the lines below. The wait also
        // requires row 0 to exist, because the table builds its cells after the view appears.
        Assert.True(Host.RunUntil(() => (view = APIGame.viewManager.GetView<HeroesView>()) != null && view.tableView.GetCellAtRow(0) != null, 1200));
        HeroesCardCell row = (HeroesCardCell)view.tableView.GetCellAtRow(0);
        Assert.Equal("Collected", row.titletext.text);
        int shown = 0;
        // Inactive card slots are skipped. Each active card is checked against the actor record
        // whose id sits at the same index in heroCardVos. For example, a level 3 hero holding 5
        // cards that needs 10 shows "Lv. 3" and "5/10".
        for (int i = 0; i < row.heroCardArr.Length; i++)
        {
            if (!row.heroCardArr[i].gameObject.activeSelf)
            {
                continue;
            }
            ActorMercenary hero = GameData.actor.GetActorMercenary(row.heroCardVos[i].id);
            Assert.NotNull(hero);
            Assert.Equal("Lv. " + hero.level, row.heroCardArr[i].levelText.text);
            Assert.Equal(hero.amount + "/" + hero.GetUpgradeRequired().consume, row.heroCardArr[i].amountText.text);
            shown++;
        }
        // The count of active cards must equal the player's hero count, so this first row holds
        // every hero.
        Assert.Equal(GameData.actor.mercenaries.Count, shown);

        APIGame.viewManager.PopViewUntil<MainCityView>();
        Assert.True(GameSession.RunUntilMainCity());
    }

    [Fact]
    public void AllListsEveryHeroAgainAfterAFilteredHerosArrow()
    {
        StartInTheMainCity();
        // The player opens the heroes from the main city.
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<MainCityView>(), "_heroesButton"));
        HeroesView view = null;
        Assert.True(Host.RunUntil(() => (view = APIGame.viewManager.GetView<HeroesView>()) != null && view.tableView.GetCellAtRow(0) != null, 1200));
        // These local functions look up row 0 again on each call, so each check reads the cell
        // that is in the table at that moment.
        HeroesCardCell Row() => (HeroesCardCell)view.tableView.GetCellAtRow(0);
        int Shown() => System.Array.FindAll(Row().heroCardArr, card => card.gameObject.activeSelf).Length;
        // The player opens the collected row's drop-down and taps the filter of that name.
        void Choose(string filter)
        {
            // Choose opens the drop-down, then clicks the first container item whose label equals
            // the filter. If no label matches, it does nothing, and the wait that follows fails.
            DropDownView dropDown = Row()._dropDown.GetComponent<DropDownView>();
            Click(GameSession.Field<UIButton>(dropDown, "_dropDownButton"));
            foreach (Transform item in GameSession.Field<GameObject>(dropDown, "_dropDownContainer").transform)
            {
                if (item.Find("Item Label").GetComponent<UIText>().text == filter)
                {
                    UIEventTriggerInScrollRect.Get(item.gameObject).onClick(item.gameObject);
                    return;
                }
            }
        }
        // Read before any filter, so choosing "All" later must bring back this exact count.
        int all = GameData.actor.mercenaries.Count;

        // Rangers only (Lyra alone), then her detail, its next arrow (she is the only ranger), and back to the list.
        Choose("Rangers");
        Assert.True(Host.RunUntil(() => Shown() == 1, 1200));
        UIEventTriggerInScrollRect.Get(Row().heroCardArr[0]).onClick(Row().heroCardArr[0].gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<HeroDetailView>(), 1200));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<HeroDetailView>(), "_rightButton"));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<HeaderView>(), "_backButton"));
        // Open is false only when the detail is gone from the open list, not merely hidden.
        Assert.True(Host.RunUntil(() => !Open<HeroDetailView>() && GameSession.Shown<HeroesView>(), 1200));

        // All again lists every hero the player has.
        Choose("All");
        // The wait's result is not asserted. The Assert.Equal after it reports the actual count if
        // the list never fills.
        Host.RunUntil(() => Shown() == all, 1200);
        Assert.Equal(all, Shown());

        APIGame.viewManager.PopViewUntil<MainCityView>();
        Assert.True(GameSession.RunUntilMainCity());
    }

    [Fact]
    public void AHerosDetailShowsItsRarityCardsAndSkills()
    {
        StartInTheMainCity();
        // Read before the view opens; its amount and the next level's requirement give the
        // progress text expected below.
        ActorMercenary hero = GameData.actor.GetActorMercenary(102);
        APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroDetailModule_show", 102, false);

        Assert.True(Host.RunUntil(() => GameSession.Shown<HeroDetailView>(), 1200));
        HeroDetailView view = APIGame.viewManager.GetView<HeroDetailView>();
        Assert.Equal("Rarity: Common", GameSession.Field<UIText>(view, "_rarityText").text);
        Assert.Equal(hero.amount + "/" + hero.GetUpgradeRequired().consume, GameSession.Field<Text>(view, "_progressText").text);
        Assert.Equal("Skills", GameSession.Field<Text>(view, "_skillsText").text);
        Assert.True(GameSession.Field<Button>(view, "_upgradeButton").gameObject.activeSelf);

        APIGame.viewManager.PopViewUntil<MainCityView>();
        Assert.True(GameSession.RunUntilMainCity());
    }

    [Fact]
    public void AnUpgradeSpendsCardsAndGoldAndShowsTheNewLevel()
    {
        StartInTheMainCity();
        ActorMercenary hero = GameData.actor.GetActorMercenary(101);
        // All of these are taken before the upgrade. For example, with 12 cards, a consume of 10
        // and a cost of 500, the upgrade should leave 2 cards, 500 less money of kind 91, and exp
        // raised by next.exp.
        int level = hero.level;
        int amount = hero.amount;
        RarityLevel next = hero.GetUpgradeRequired();
        long gold = GameData.actor.GetMoney(91).amount;
        int exp = GameData.actor.exp;
        APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroDetailModule_show", 101, false);
        Assert.True(Host.RunUntil(() => GameSession.Shown<HeroDetailView>(), 1200));
        HeroDetailView detail = APIGame.viewManager.GetView<HeroDetailView>();

        Click(GameSession.Field<Button>(detail, "_upgradeButton"));
        // Open rather than Shown, because this view can be open while hidden.
        Assert.True(Host.RunUntil(() => Open<HeroNextLevelInformationView>(), 1200));
        HeroNextLevelInformationView info = APIGame.viewManager.GetView<HeroNextLevelInformationView>();
        Assert.Equal("Level " + (level + 1), GameSession.Field<Text>(info, "_levelText").text);
        Assert.Equal(next.cost.amount.ToString(), GameSession.Field<UIText>(info, "_goldText").text);

        Click(GameSession.Field<Button>(info, "_upgrade"));
        // Waits both for the stored level to rise and for the information view to leave the open
        // list.
        Assert.True(Host.RunUntil(() => GameData.actor.GetActorMercenary(101).level == level + 1 && !Open<HeroNextLevelInformationView>(), 1200));
        Assert.Equal(amount - next.consume, GameData.actor.GetActorMercenary(101).amount);
        Assert.Equal(gold - next.cost.amount, GameData.actor.GetMoney(91).amount);
        Assert.Equal(exp + next.exp, GameData.actor.exp);
        RarityLevel after = GameData.actor.GetActorMercenary(101).GetUpgradeRequired();
        // The denominator is the new level's requirement. With 12 cards, a consume of 10, and a
        // new level needing 20, the text reads "2/20".
        string progress = (amount - next.consume) + "/" + after.consume;
        // The detail's text is polled, since it changes some frames after GameData does.
        Assert.True(Host.RunUntil(() => GameSession.Field<Text>(detail, "_progressText").text == progress, 1200));

        APIGame.viewManager.PopViewUntil<MainCityView>();
        Assert.True(GameSession.RunUntilMainCity());
    }

    [Fact]
    public void AnUpgradeThePlayerCannotAffordIsRefused()
    {
        StartInTheMainCity();
        ActorMercenary hero = GameData.actor.GetActorMercenary(104);
        int level = hero.level;
        RarityLevel next = hero.GetUpgradeRequired();
        // Guild points needed to make up the missing cards. If 10 are needed, the hero has 4 and
        // the rate is 5, the cost is 30. The assertion below requires the player to hold fewer, so
        // the upgrade must be refused.
        int guildPoints = (next.consume - hero.amount) * next.guildPointExchangeRate;
        Assert.True(guildPoints > GameData.actor.guildPoints);
        APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroDetailModule_show", 104, false);
        Assert.True(Host.RunUntil(() => GameSession.Shown<HeroDetailView>(), 1200));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<HeroDetailView>(), "_upgradeButton"));
        Assert.True(Host.RunUntil(() => Open<HeroNextLevelInformationView>(), 1200));
        HeroNextLevelInformationView info = APIGame.viewManager.GetView<HeroNextLevelInformationView>();
        Assert.Equal(guildPoints.ToString(), GameSession.Field<UIText>(info, "_guildPointText").text);
        // The button only looks disabled; the click below still reaches the view, which answers
        // with the toast.
        Assert.Equal(UITextStyleType.ButtonLargeDisable, GameSession.Field<UIText>(info, "_upgradeText").StyleType);

        Click(GameSession.Field<Button>(info, "_upgrade"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<Toast>(), 1200));
        Assert.Equal("Not enough cards or guild points to upgrade.", GameSession.Field<UIText>(APIGame.viewManager.GetView<Toast>(), "_text").text);
        // The predicate never holds, so the game simply runs for the whole limit. This gives a
        // refused upgrade time to change the level if it were going to.
        Host.RunUntil(() => false, 10);
        Assert.Equal(level, GameData.actor.GetActorMercenary(104).level);

        APIGame.viewManager.PopViewUntil<MainCityView>();
        Assert.True(GameSession.RunUntilMainCity());
    }

    [Fact]
    public void ANewHerosSummonShowsTheHero()
    {
        StartInTheMainCity();
        // Shows the summon view directly, with a card built from static data for hero 105.
        APIGame.viewManager.ShowView<SummonHeroView>(StaticalCardVO.Initialize(DataHelper.GetMercenary(105)));

        Assert.True(Host.RunUntil(() => GameSession.Shown<SummonHeroView>(), 1200));
        SummonHeroView view = APIGame.viewManager.GetView<SummonHeroView>();
        Assert.Equal("Ignis", GameSession.Field<Text>(view, "heroName").text);
        Assert.Equal("A rider bonded to a red dragon.", GameSession.Field<UIText>(view, "_description").text);

        APIGame.viewManager.PopViewUntil<MainCityView>();
        Assert.True(GameSession.RunUntilMainCity());
    }

    [Fact]
    public void AnExchangeTurnsAHerosCardsIntoGuildPoints()
    {
        StartInTheMainCity();
        ActorMercenary hero = GameData.actor.GetActorMercenary(102);
        int amount = hero.amount;
        // The exchange needs cards to turn in, so the hero must hold at least one.
        Assert.True(amount > 0);
        int guildPoints = GameData.actor.guildPoints;
        APIGame.moduleManager.DispaterEventToModule("HeroesModule", "ExchangeHero_show", 102);

        Assert.True(Host.RunUntil(() => GameSession.Shown<ExchangeHeroView>(), 1200));
        ExchangeHeroView view = APIGame.viewManager.GetView<ExchangeHeroView>();
        Assert.Equal("Lyra", GameSession.Field<UIText>(view, "_nameText").text);
        Assert.Equal("x" + amount, GameSession.Field<UIText>(view, "_amountText").text);

        Click(GameSession.Field<UIButton>(view, "_okButton"));
        // The exchange takes every card, so the wait is for an amount of zero.
        Assert.True(Host.RunUntil(() => GameData.actor.GetActorMercenary(102).amount == 0, 1200));
        // The gain uses the current rarity level's rate, not the next level's. For example, 6
        // cards at a rate of 5 add 30 guild points.
        Assert.Equal(guildPoints + amount * hero.GetCurrentRarityLevel().guildPointExchangeRate, GameData.actor.guildPoints);

        APIGame.viewManager.PopViewUntil<MainCityView>();
        Assert.True(GameSession.RunUntilMainCity());
    }

    // The entry's own pop-ups (the daily produce, notices, the ladder group's ranking) open while the main city does and
    // cover what a test opens; a player closes them first. The first test of the run waits for them.
    private static bool _settled;

    private void StartInTheMainCity()
    {
        // Stops at once if the shared game never reached the main city.
        Assert.True(_game.InMainCity);
        // _settled is static, so only the first test of the run waits. It runs the game until
        // three seconds of wall-clock time pass; the large limit only bounds the wait.
        if (!_settled)
        {
            System.DateTime until = System.DateTime.Now.AddSeconds(3);
            Host.RunUntil(() => System.DateTime.Now > until, 100000);
            _settled = true;
        }
        // Closes whatever an earlier test or the entry left open, then waits for the main city.
        APIGame.viewManager.PopViewUntil<MainCityView>();
        Assert.True(GameSession.RunUntilMainCity());
    }

    // Entered by the view manager. (HeroNextLevelInformationView hides the parent of its skills title when the next
    // level brings no new skill; the stand-in's blank prefab holds that title right on the view, so the whole view is
    // hidden then, while it stays open and its buttons work.)
    private static bool Open<T>() where T : BaseView
    {
        T view = APIGame.viewManager.GetView<T>();
        // A view counts as open if it is in the view manager's private _openViews list, whether it
        // is visible or not.
        return view != null && GameSession.Field<System.Collections.Generic.List<BaseView>>(APIGame.viewManager, "_openViews").Contains(view);
    }

    // A tap on a widget whose taps the view takes through UIEventTrigger.
    private static void Click(Component widget)
    {
        // Calls the onClick of the widget's UIEventTrigger directly, passing the widget's
        // GameObject, with no input events involved.
        UIEventTrigger.Get(widget).onClick(widget.gameObject);
    }
}


