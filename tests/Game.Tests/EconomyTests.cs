using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 8-13: chests, the shop and its offers, real-money purchases, membership, check-in and prizes, the tasks' paths.
[Collection("game")]
public class EconomyTests
{
    /// <summary>
    /// Every test shares one booted game through the "game" collection, which xUnit runs one test
    /// at a time. Balances carry over between tests, so each test snapshots the balances it checks.
    /// Each test returns to the main city and undoes its membership, task and hero edits so the
    /// next test finds the state it expects.
    /// </summary>
    private readonly BootedGame _game;

    public EconomyTests(BootedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TheShopListsItsGoodsAndGoldIsBoughtForDiamonds()
    {
        ShopTotalView shop = OpenShop();
        ShopSupportCard[] gold = shop.GetComponentsInChildren<ShopSupportCard>(true).Where(c => c.gameObject.activeSelf).ToArray();
        Assert.Equal(2, gold.Length);
        long gold0 = GameData.actor.GetMoney(91).amount;
        long crystal0 = GameData.actor.GetMoney(92).amount;

        UIEventTriggerInScrollRect.Get(gold[0]).onClick(gold[0].gameObject);
        ShopSupportDetailView detail = APIGame.viewManager.GetView<ShopSupportDetailView>();
        Assert.Equal("Pouch of Gold", GameSession.Field<UIText>(detail, "_titleText").text);
        Click(GameSession.Field<Button>(detail, "_buyBtn"));

        // The pouch gives 1000 and costs 60 diamonds.
        Assert.True(Host.RunUntil(() => GameData.actor.GetMoney(91).amount == gold0 + 1000, 1200));
        Assert.Equal(crystal0 - 60, GameData.actor.GetMoney(92).amount);
        BackToMainCity();
    }

    [Fact]
    public void GoldCostingMoreDiamondsThanThePlayerHasIsNotBought()
    {
        ShopTotalView shop = OpenShop();
        // This is the second active gold card; the first test asserts there are two.
        ShopSupportCard bag = shop.GetComponentsInChildren<ShopSupportCard>(true).Where(c => c.gameObject.activeSelf).ElementAt(1);
        long gold0 = GameData.actor.GetMoney(91).amount;
        long crystal0 = GameData.actor.GetMoney(92).amount;
        // The refusal relies on the balance being below 500. If earlier tests left more, the test
        // fails here rather than buying.
        Assert.True(crystal0 < 500);

        UIEventTriggerInScrollRect.Get(bag).onClick(bag.gameObject);
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ShopSupportDetailView>(), "_buyBtn"));

        Assert.True(Host.RunUntil(() => GameSession.Shown<DiamondNotEnoughView>(), 600));
        // A condition that is never true makes RunUntil run out its whole budget. Any grant
        // arriving late would then show before the balances are compared.
        Host.RunUntil(() => false, 30);
        Assert.Equal(gold0, GameData.actor.GetMoney(91).amount);
        Assert.Equal(crystal0, GameData.actor.GetMoney(92).amount);
        BackToMainCity();
    }

    [Fact]
    public void AChestBoughtInTheShopOpensAndItsCardsAreTheHeroes()
    {
        ShopTotalView shop = OpenShop();
        ShopChestCard chest = shop.GetComponentsInChildren<ShopChestCard>(true).First(c => c.gameObject.activeSelf);
        int cards0 = GameData.actor.GetActorMercenary(101).amount;
        long crystal0 = GameData.actor.GetMoney(92).amount;

        UIEventTriggerInScrollRect.Get(chest).onClick(chest.gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ShopLuckyChestDetailViewNew>(), 600));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ShopLuckyChestDetailViewNew>(), "_buyBtn"));

        Assert.True(Host.RunUntil(() => GameSession.Shown<OpenChestView>(), 1200));
        OpenChestView open = APIGame.viewManager.GetView<OpenChestView>();
        // The chest shows three cards, two of which are hero 101's.
        Assert.Equal(3, GameSession.Field<List<ChestCardVO>>(open, "_chestData").Count);
        Assert.Equal(cards0 + 2, GameData.actor.GetActorMercenary(101).amount);
        Assert.Equal(crystal0 - 50, GameData.actor.GetMoney(92).amount);

        BackToMainCity();
    }

    [Fact]
    public void AReplaceableChestsCardIsReplacedThroughTheServerAndItsCardsAreAccepted()
    {
        BuyChest(2);
        Assert.True(Host.RunUntil(() => GameSession.Shown<OpenReelectChestView>(), 300));
        OpenReelectChestView open = APIGame.viewManager.GetView<OpenReelectChestView>();
        List<ReelectCard> cards = GameSession.Field<List<ReelectCard>>(open, "_cardReelectCards");
        Assert.Equal("Replacements left: 1/1", GameSession.Field<UIText>(open, "_reelectText").text);
        Assert.Equal(new[] { 101, 102 }, cards.Take(2).Select(c => c.cardVo.id));
        int[] cards0 = { Cards(101), Cards(102), Cards(103) };
        long gold0 = GameData.actor.GetMoney(91).amount;

        // The chest hands its cards out a tap each, once the last one has flown out; then they are offered for replacing.
        UIEventTrigger chest = UIEventTrigger.Get(GameSession.Field<Image>(open, "_clickImage"));
        Assert.True(Host.RunUntil(() =>
        {
            // The handler can be null while cards are still flying, so the null-conditional call
            // skips those steps and keeps tapping until the replace background hides.
            chest.onClick?.Invoke(chest.gameObject);
            return !GameSession.Field<GameObject>(open, "_reelectBg").activeSelf;
        }, 1200));
        UIEventTrigger.Get(cards[0]).onClick(cards[0].gameObject);
        // One recorded step shows the server took the replacement before the cards are compared.
        Assert.True(Host.RunUntil(() => GameSession.Field<ActorStatefulChestVO>(open, "_actorStatefulChestVO").steps.Count == 1, 1200));

        // The new card flies to the replaced one's place: the last replacement accepts the chest's cards.
        Assert.True(Host.RunUntil(() => Cards(103) == cards0[2] + 2, 1200));
        Assert.Equal(new[] { cards0[0], cards0[1] + 2 }, new[] { Cards(101), Cards(102) });
        // The replacement also grants 20 gold.
        Assert.Equal(gold0 + 20, GameData.actor.GetMoney(91).amount);
        Assert.Equal("Replacements left: 0/1", GameSession.Field<UIText>(open, "_reelectText").text);
        Assert.True(GameSession.Field<GameObject>(open, "_gotList").activeSelf);
        // A hero new to the player is shown first, until a tap on its screen; then a tap closes the chest.
        Assert.True(Host.RunUntil(() =>
        {
            // GetView is reached only when the view is shown.
            GameObject hero = GameSession.Shown<SummonHeroView>() ? GameSession.Field<GameObject>(APIGame.viewManager.GetView<SummonHeroView>(), "bg") : null;
            if (hero != null && hero.activeSelf)
            {
                UIEventTrigger.Get(hero).onClick(hero);
            }
            // The chest's tap handler is set again once it is ready to close; until then, any
            // new-hero screen is tapped away.
            return chest.onClick != null;
        }, 600));
        chest.onClick(chest.gameObject);
        Assert.True(Host.RunUntil(() => !GameSession.Shown<OpenReelectChestView>(), 600));
        BackToMainCity();
    }

    [Fact]
    public void AOneOfTwoChestsCardIsChosenThroughTheServer()
    {
        BuyChest(3);
        Assert.True(Host.RunUntil(() => GameSession.Shown<OpenOneOfTwoChestView>(), 300));
        OpenOneOfTwoChestView open = APIGame.viewManager.GetView<OpenOneOfTwoChestView>();
        OneOfTwoChestCard right = GameSession.Field<OneOfTwoChestCard>(open, "_chestCardRight");
        int[] cards0 = { Cards(101), Cards(102) };

        // The chest opens and its two cards turn over: they are offered.
        Assert.True(Host.RunUntil(() => GameSession.Field<UIText>(open, "_chooseTest").gameObject.activeSelf, 600));
        Assert.Equal("Aldric", right.chestCardVO.name);
        Assert.Equal("Lyra", GameSession.Field<OneOfTwoChestCard>(open, "_chestCardLeft").chestCardVO.name);

        UIEventTrigger.Get(right).onClick(right.gameObject);
        // Choosing the right card (Aldric) gives 3 cards of 101, and 102 is left unchanged.
        Assert.True(Host.RunUntil(() => Cards(101) == cards0[0] + 3, 1200));
        Assert.Equal(cards0[1], Cards(102));
        // The chosen card wins: the chest's cards are listed, and a tap closes the chest.
        Assert.True(Host.RunUntil(() => GameSession.Field<GameObject>(open, "_gotList").activeSelf, 600));
        UIEventTrigger chest = UIEventTrigger.Get(GameSession.Field<Image>(open, "_clickImage"));
        Assert.True(Host.RunUntil(() => chest.onClick != null, 600));
        chest.onClick(chest.gameObject);
        Assert.True(Host.RunUntil(() => !GameSession.Shown<OpenOneOfTwoChestView>(), 600));
        BackToMainCity();
    }

    [Fact]
    public void ABuyOfDiamondsIsLeftUnpaidByTheStoreGrantsNothingAndThePlayerIsTold()
    {
        ShopTotalView shop = OpenShop();
        ShopCrystalCard diamonds = shop.GetComponentsInChildren<ShopCrystalCard>(true).First(c => c.gameObject.activeSelf);
        long crystal0 = GameData.actor.GetMoney(92).amount;
        // Waits for any earlier toast to go, so the toast matched below is the one this purchase
        // raises.
        Assert.True(Host.RunUntil(() => !GameSession.Shown<Toast>(), 1200));

        UIEventTriggerInScrollRect.Get(diamonds).onClick(diamonds.gameObject);

        Assert.True(Host.RunUntil(() => GameSession.Shown<Toast>()
            && GameSession.Field<UIText>(APIGame.viewManager.GetView<Toast>(), "_text").text == "The purchase was cancelled.", 300));
        // No purchase stays pending after the cancel.
        Assert.Empty(GameUtil.InPurchasingIap);
        Host.RunUntil(() => false, 30);
        Assert.Equal(crystal0, GameData.actor.GetMoney(92).amount);
        BackToMainCity();
    }

    [Fact]
    public void ADiamondPurchaseTheStoreReportsPaidIsCheckedByTheServerAndGranted()
    {
        ShopTotalView shop = OpenShop();
        ShopCrystalCard diamonds = shop.GetComponentsInChildren<ShopCrystalCard>(true).First(c => c.gameObject.activeSelf);
        long crystal0 = GameData.actor.GetMoney(92).amount;

        UnityPlayerActivity.PayNextPayment = true;
        UIEventTriggerInScrollRect.Get(diamonds).onClick(diamonds.gameObject);

        Assert.True(Host.RunUntil(() => GameData.actor.GetMoney(92).amount == crystal0 + 80, 1200));
        Assert.False(UnityPlayerActivity.PayNextPayment);
        Assert.Empty(GameUtil.InPurchasingIap);
        BackToMainCity();
    }

    [Fact]
    public void TheDayIsCheckedInFromTheCalendarAndItsGoldGranted()
    {
        Assert.True(_game.InMainCity);
        APIGame.moduleManager.DispaterEventToModule("CheckInModule", ModuleConstants.CheckInModule_show, null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<PrizeCheckInMainPageView>(), 1200));
        PrizeCheckInMainPageView calendar = APIGame.viewManager.GetView<PrizeCheckInMainPageView>();
        PrizeCheckInCardItem[] days = calendar.GetComponentsInChildren<PrizeCheckInCardItem>(true);
        // The calendar holds 30 days; the first is checked in below.
        Assert.Equal(30, days.Length);
        long gold0 = GameData.actor.GetMoney(91).amount;

        // The day's own callback is invoked with its data, as a tap on it would.
        days[0].callback(GameSession.Field<CheckInDailyVO>(days[0], "_vo"), days[0].gameObject);
        Assert.True(GameSession.Shown<PrizeCheckInNormalView>());
        PrizeCheckInCard card = APIGame.viewManager.GetView<PrizeCheckInNormalView>().GetComponentsInChildren<PrizeCheckInCard>(true)[0];
        card.callback(GameSession.Field<CheckInDailyVO>(card, "_checkInDailyVo"));

        // A check-in record of 1 shows the first day was checked in.
        Assert.True(Host.RunUntil(() => GameData.actor.checkInRecord.value == 1, 1200));
        Assert.Equal(gold0 + 100, GameData.actor.GetMoney(91).amount);
        BackToMainCity();
    }

    [Fact]
    public void TheMemberCentreShowsTheDailyRewardItIsCollectedAndGetAllCollectsTheWeeklyOne()
    {
        Assert.True(_game.InMainCity);
        // The daily reward comes back at UTC midnight: a claim in its last seconds would be open again at once.
        long toMidnight = 86400000L - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() % 86400000L;
        if (toMidnight < 30000)
        {
            // The cast cannot overflow here, since the value is below 30000.
            System.Threading.Thread.Sleep((int)toMidnight + 1000);
        }
        // Logs in again as a member with both rewards due.
        SetMember(_game, true);
        MainCityMonthlyCardView card = GameSession.Field<MainCityMonthlyCardView>(APIGame.viewManager.GetView<MainCityView>(), "monthlyCardView");
        // The red point shows that rewards are due.
        Assert.True(Host.RunUntil(() => GameSession.Field<GameObject>(card, "_redPointEffectObj").activeSelf, 1200));
        long crystal0 = GameData.actor.GetMoney(92).amount;

        Click(GameSession.Field<UIButton>(card, "_selfBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MemberCentreView>(), 1200));
        Host.RunUntil(() => false, 10);
        Assert.Equal("Member Centre", GameSession.Field<UIText>(APIGame.viewManager.GetView<MemberCentreView>(), "_titleText").text);
        // The daily reward's row is below the member's accumulated-days chest and the weekly reward: scrolled to.
        TableView rows = GameSession.Field<TableView>(APIGame.viewManager.GetView<MemberCentreView>(), "_tableView");
        rows.scrollY = rows.GetScrollYForRow(2, true);
        // Gives the table steps to lay out the rows scrolled into view; the search below takes
        // only active items.
        Host.RunUntil(() => false, 10);
        MemberItem daily = APIGame.viewManager.GetView<MemberCentreView>().GetComponentsInChildren<MemberItem>(true)
            .First(i => i.gameObject.activeSelf && GameSession.Field<MemberItem.RewardType>(i, "_rewardType") == MemberItem.RewardType.DAILY_REWARD_ITEM);
        Assert.Equal("x200", GameSession.Field<UIText>(daily, "_amountText").text);
        Click(GameSession.Field<UIButton>(daily, "_getBtn"));

        Assert.True(Host.RunUntil(() => GameData.actor.GetMoney(92).amount == crystal0 + 200, 1200));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MailRewardView>(), 1200));
        MemberCentreView centre = APIGame.viewManager.GetView<MemberCentreView>();
        // The daily claim time moves past the server's present once the claim is taken.
        Assert.True(Host.RunUntil(() => GameSession.Field<MembershipDashboard>(centre, "_guildCentreDashboard").membership.nextDailyClaimTime > TimeUtil.ServerMilliseconds, 1200));
        Assert.False(daily.gameObject.activeSelf);

        // "Get all" collects what is left: the weekly reward of the day.
        long gold0 = GameData.actor.GetMoney(91).amount;
        Click(GameSession.Field<UIButton>(centre, "_getAllBtn"));
        Assert.True(Host.RunUntil(() => GameData.actor.GetMoney(91).amount == gold0 + 5000, 1200));
        Assert.True(Host.RunUntil(() => GameSession.Field<MembershipDashboard>(centre, "_guildCentreDashboard").membership.nextWeeklyClaimTimes["1"] > TimeUtil.ServerMilliseconds, 1200));
        // Diamonds are unchanged by "get all", so the daily reward is not paid twice.
        Assert.Equal(crystal0 + 200, GameData.actor.GetMoney(92).amount);
        BackToMainCity();
        // Back to non-member: the offers test asserts the player is not a member.
        SetMember(_game, false);
    }

    [Fact]
    public void TheMembershipOffersOpenFromTheMemberButtonAndTheShopAndTheirPurchaseIsLeftUnpaid()
    {
        Assert.True(_game.InMainCity);
        Assert.False(GameUtil.CheckMemberShip(MembershipParams.LOW));
        MainCityMonthlyCardView card = GameSession.Field<MainCityMonthlyCardView>(APIGame.viewManager.GetView<MainCityView>(), "monthlyCardView");

        // No member: the member button offers the plain membership's three offers, the store's prices.
        Click(GameSession.Field<UIButton>(card, "_selfBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<SubscriptionView>(), 600));
        SubscriptionView offers = APIGame.viewManager.GetView<SubscriptionView>();
        // All three offers belong to membership 1.
        Assert.Equal(new[] { 1, 1, 1 }, offers.CurShopMembershipVo.Select(o => o.iapMembership.membershipId));
        Assert.Equal(new[] { "US$2.99", "US$0.99" }, new[] { GameSession.Field<UIText>(offers, "_item2PriceText").text, GameSession.Field<UIText>(offers, "_item3PriceText").text });
        // Same wait, so the unpaid check cannot match a toast left from an earlier step.
        Assert.True(Host.RunUntil(() => !GameSession.Shown<Toast>(), 1200));
        Click(GameSession.Field<UIButton>(offers, "_buyButton"));
        AssertUnpaid();
        // The offers screen closes once the store answers unpaid.
        Assert.False(GameSession.Shown<SubscriptionView>());

        // The shop's monthly-card cell offers them too, with the membership's details; its offer is left unpaid as well.
        ShopTotalView shop = OpenShop();
        Assert.True(GameSession.Field<GameObject>(shop, "monthlyCardCell").activeSelf);
        // This is the second subscription item, whose price is US$2.99.
        ShopMonthlyCardView.SubscriptionItem offer = shop.GetComponentsInChildren<ShopMonthlyCardView.SubscriptionItem>(true)[1];
        Assert.Equal("US$2.99", GameSession.Field<UIText>(offer, "_priceText").text);
        UIEventTriggerInScrollRect.Get(GameSession.Field<UIButton>(offer, "_infoBtn")).onClick(null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<SubscriptionDetialView>(), 600));
        APIGame.viewManager.GetView<SubscriptionDetialView>().Close();
        UIEventTriggerInScrollRect.Get(GameSession.Field<UIButton>(offer, "_getBtn")).onClick(null);
        AssertUnpaid();
        BackToMainCity();
    }

    [Fact]
    public void AMembershipTheStoreReportsPaidMakesThePlayerAMember()
    {
        Assert.True(_game.InMainCity);
        MainCityMonthlyCardView card = GameSession.Field<MainCityMonthlyCardView>(APIGame.viewManager.GetView<MainCityView>(), "monthlyCardView");
        Click(GameSession.Field<UIButton>(card, "_selfBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<SubscriptionView>(), 600));
        UnityPlayerActivity.PayNextPayment = true;
        Click(GameSession.Field<UIButton>(APIGame.viewManager.GetView<SubscriptionView>(), "_buyButton"));

        // The store's receipt, checked by the server, and the subscription synced: a member of the offer's 360 days.
        Assert.True(Host.RunUntil(() => GameUtil.CheckMemberShip(MembershipParams.LOW), 1200));
        ActorSubscription subscription = GameData.actor.membership.subscription;
        // The bought offer is iap 603, unlike the 601 that SetMember writes.
        Assert.Equal(603, subscription.iapId);
        // 360 days is 360 * 86400000 = 31104000000 ms.
        Assert.Equal(360 * 86400000L, subscription.expireTime - subscription.activeTime);
        Assert.Empty(GameUtil.InPurchasingIap);

        // The member button now shows the member's rewards.
        Assert.True(Host.RunUntil(() => GameSession.Field<GameObject>(card, "_redPointEffectObj").activeSelf, 1200));
        BackToMainCity();
        // Undoes the membership so later tests start as non-members.
        SetMember(_game, false);
    }

    [Fact]
    public void EachTasksButtonLeadsWhereItSays()
    {
        Assert.True(_game.InMainCity);
        // The story task not yet done: its screen's button leads to the story's chapters.
        DailyTaskView tasks = OpenTasks();
        TapTask(tasks, 2);
        Assert.True(Host.RunUntil(() => GameSession.Shown<TaskUncompletedView>(), 600));
        Click(APIGame.viewManager.GetView<TaskUncompletedView>().GetComponent<UIComponents>().buttons[0]);
        Assert.True(Host.RunUntil(() => GameSession.Shown<StoryView>(), 1200));
        BackToMainCity();

        // A daily task replaced by the pool's one, whose screen tells where it is done; replaced back.
        tasks = OpenTasks();
        ReplaceTask(tasks, 101, 102);
        TapTask(tasks, 102);
        Assert.True(Host.RunUntil(() => GameSession.Shown<TaskUncompletedView2>(), 600));
        Assert.Equal(APIGame.LOC_TEXT("TASK_TIP_102"), APIGame.viewManager.GetView<TaskUncompletedView2>().GetComponent<UIComponents>().texts[2].text);
        APIGame.viewManager.GetView<TaskUncompletedView2>().Close();
        // Restores the daily task, so later runs find task 101 to replace.
        ReplaceTask(tasks, 102, 101);
        BackToMainCity();
    }

    private static DailyTaskView OpenTasks()
    {
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<HeaderView>(), "_taskButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<DailyTaskView>(), 600));
        return APIGame.viewManager.GetView<DailyTaskView>();
    }

    private static TaskItem ShownTask(DailyTaskView tasks, int id)
    {
        // FirstOrDefault yields null when the task is not shown. ReplaceTask waits on that null;
        // TapTask needs the task to be shown.
        return GameSession.Field<List<TaskItem>>(tasks, "_taskItemList").FirstOrDefault(i => i.gameObject.activeSelf && i.actorTask.task.id == id);
    }

    private static void TapTask(DailyTaskView tasks, int id)
    {
        TaskItem task = ShownTask(tasks, id);
        UIEventTriggerInScrollRect.Get(task.gameObject).onClick(task.gameObject);
    }

    // The task's replace button, confirmed: the server swaps it for the pool's next.
    private static void ReplaceTask(DailyTaskView tasks, int id, int next)
    {
        UIButton replace = ShownTask(tasks, id).canReplaceButton;
        UIEventTriggerInScrollRect.Get(replace.gameObject).onClick(replace.gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<SmallWindowView>(), 600));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<SmallWindowView>(), "_okBtn"));
        // The replacement is done only when the next task's item appears among the active ones.
        Assert.True(Host.RunUntil(() => ShownTask(tasks, next) != null, 1200));
    }

    [Fact]
    public void TheShopsPromotionsAreBoughtForDiamondsRefusedForTooFewOrLeftUnpaidForRealMoney()
    {
        // The time-limited cards, for diamonds: the hero's cards are the player's.
        ShopTotalView shop = OpenShop();
        long crystal0 = GameData.actor.GetMoney(92).amount;
        int cards0 = Cards(104);
        TapPromotion(shop, 12);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ShopBuyTimeLimittedCardView>(), 600));
        Click(GameSession.Field<UIButton>(APIGame.viewManager.GetView<ShopBuyTimeLimittedCardView>(), "_buyButton"));
        Assert.True(Host.RunUntil(() => Cards(104) == cards0 + 5, 1200));
        Assert.Equal(crystal0 - 20, GameData.actor.GetMoney(92).amount);
        BackToMainCity();

        // The lucky chest, for diamonds: it opens, its gold and cards are the player's.
        shop = OpenShop();
        long gold0 = GameData.actor.GetMoney(91).amount;
        TapPromotion(shop, 14);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ShopLuckyChestDetailView>(), 600));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ShopLuckyChestDetailView>(), "_buyBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<OpenChestView>(), 1200));
        // Both diamond figures count from the snapshot taken before the cards: 20 for the cards
        // plus 20 for the chest gives crystal0 - 40.
        Assert.Equal(new[] { gold0 + 40, crystal0 - 40 }, new[] { GameData.actor.GetMoney(91).amount, GameData.actor.GetMoney(92).amount });
        // The 5 cards from the time-limited offer plus 2 from the chest give 7.
        Assert.Equal(cards0 + 7, Cards(104));
        BackToMainCity();

        // The lightning chest costs more diamonds than the player has: refused.
        shop = OpenShop();
        TapPromotion(shop, 13);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ShopReplaceChestDetailView>(), 600));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ShopReplaceChestDetailView>(), "_buyBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<DiamondNotEnoughView>(), 600));
        // The refused chest leaves the balance where the two earlier buys left it.
        Assert.Equal(crystal0 - 40, GameData.actor.GetMoney(92).amount);
        // The refusal is closed so the next promotion can be tapped in the same shop.
        APIGame.viewManager.GetView<DiamondNotEnoughView>().Close();

        // The chest pack sells for real money: the store leaves it unpaid.
        TapPromotion(shop, 11);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ShopPromotionChestDetail>(), 600));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ShopPromotionChestDetail>(), "_buyBtn"));
        AssertUnpaid();
        BackToMainCity();
    }

    [Fact]
    public void TheDailyDealsAreBoughtAndANewHerosSummonLeadsToItsShare()
    {
        // The diamonds deal, for gold.
        ShopTotalView shop = OpenShop();
        long gold0 = GameData.actor.GetMoney(91).amount;
        long crystal0 = GameData.actor.GetMoney(92).amount;
        TapDeal(shop, 2);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ShopDailyDealCrystalView>(), 600));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ShopDailyDealCrystalView>(), "_buyBtn"));
        Assert.True(Host.RunUntil(() => GameData.actor.GetMoney(92).amount == crystal0 + 10, 1200));
        Assert.Equal(gold0 - 200, GameData.actor.GetMoney(91).amount);
        // Bought for the day: tapped again, it is not sold again.
        Assert.True(Host.RunUntil(() => !GameSession.Shown<Toast>(), 1200));
        TapDeal(shop, 2);
        Assert.True(Host.RunUntil(() => GameSession.Shown<Toast>()
            && GameSession.Field<UIText>(APIGame.viewManager.GetView<Toast>(), "_text").text == APIGame.LOC_TEXT("SHOP_TEXT_51"), 600));
        Assert.False(GameSession.Shown<ShopDailyDealCrystalView>());

        // The chest deal, for diamonds: the chest opens, its gold and cards are the player's.
        int cards0 = Cards(101);
        TapDeal(shop, 3);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ShopDailyDealChestDetailView>(), 600));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ShopDailyDealChestDetailView>(), "_buyBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<OpenChestView>(), 1200));
        // The deal cost 200 gold and the chest gives 30. The chest deal's diamond price cancels
        // the earlier +10, so the diamond balance is back at crystal0.
        Assert.Equal(new[] { gold0 - 200 + 30, crystal0 }, new[] { GameData.actor.GetMoney(91).amount, GameData.actor.GetMoney(92).amount });
        Assert.Equal(cards0 + 2, Cards(101));
        BackToMainCity();

        // The hero deal brings a hero the player lacks: its summon, then its share screen, whose share button opens the
        // sharing screen.
        shop = OpenShop();
        TapDeal(shop, 1);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ShopDailyDealHeroDetailView>(), 600));
        Click(GameSession.Field<UIButton>(APIGame.viewManager.GetView<ShopDailyDealHeroDetailView>(), "_buyButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<SummonHeroView>(), 1200));
        // A single card shows the hero was new, which is what brings up its summon and share
        // screens.
        Assert.Equal(1, Cards(105));
        GameObject summon = GameSession.Field<GameObject>(APIGame.viewManager.GetView<SummonHeroView>(), "bg");
        UIEventTrigger.Get(summon).onClick(summon);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ShareNewHeroView>(), 600));
        Click(GameSession.Field<UIButton>(APIGame.viewManager.GetView<ShareNewHeroView>(), "_shareBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<ShareGameView>(), 600));
        BackToMainCity();

        // The player as it was, without the new hero (the test's own edit of the server stand-in's state), in again.
        ((JObject)ServerActor(_game)["mercenaries"]).Remove("105");
        LogInAgain(() => !GameData.actor.mercenaries.ContainsKey(105));
    }

    [Fact]
    public void TheLuckyBagAndTheMagicBoxAreDrawnForDiamonds()
    {
        // The lucky bag's first draw: its group's price spent, its cards given, and the bag's prize with them when hit.
        ShopTotalView shop = OpenShop();
        long crystal0 = GameData.actor.GetMoney(92).amount;
        int[] cards0 = { Cards(101), Cards(104) };
        LuckyBagCell bag = shop.GetComponentsInChildren<LuckyBagCell>(true).First(c => c.gameObject.activeInHierarchy);
        UIEventTriggerInScrollRect.Get(bag).onClick(bag.gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<LuckyBagView>(), 600));
        Click(GameSession.Field<UIButton>(APIGame.viewManager.GetView<LuckyBagView>(), "_buyButton"));
        Assert.True(Host.RunUntil(() => Cards(101) == cards0[0] + 3, 1200));
        // Exactly one draw is recorded for the bag.
        LuckyBagDrawVO draw = Assert.Single(APIGame.viewModelManager.shopViewModel.GetLuckyBag().draws);
        // The bag's prize adds 5 cards of 104 only when the draw hit it.
        Assert.Equal(cards0[1] + (draw.hitPrize ? 5 : 0), Cards(104));
        Assert.Equal(crystal0 - 10, GameData.actor.GetMoney(92).amount);
        BackToMainCity();

        // The magic box: one of its rewards drawn for diamonds and given; the box shows it won.
        shop = OpenShop();
        long[] money0 = { GameData.actor.GetMoney(91).amount, GameData.actor.GetMoney(92).amount };
        cards0 = new[] { Cards(101), Cards(104) };
        LotteryShopCell box = shop.GetComponentsInChildren<LotteryShopCell>(true).First(c => c.gameObject.activeInHierarchy);
        UIEventTriggerInScrollRect.Get(box).onClick(box.gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<LuckyMagicBoxView>(), 600));
        Click(GameSession.Field<UIButton>(APIGame.viewManager.GetView<LuckyMagicBoxView>(), "_buyButton"));
        ActorLotteryRewardVO drawn = null;
        // The assignment inside the lambda keeps the reward that was drawn, meaning the one with a
        // draw time, for the checks below.
        Assert.True(Host.RunUntil(() => (drawn = APIGame.viewModelManager.shopViewModel.GetLottery().rewards.Values.FirstOrDefault(r => r.drawTime > 0)) != null, 1200));
        Acquisition won = Assert.Single(drawn.rewards);
        // The box costs 10 diamonds. The won amount is added to whichever balance its target
        // names, so a diamond win partly offsets the price.
        Assert.Equal(new[] { money0[0] + (won.targetId == 91 ? won.amount : 0), money0[1] - 10 + (won.targetId == 92 ? won.amount : 0) },
            new[] { GameData.actor.GetMoney(91).amount, GameData.actor.GetMoney(92).amount });
        // A card count is an int, so the long amount is cast.
        Assert.Equal(new[] { cards0[0] + (won.targetId == 101 ? (int)won.amount : 0), cards0[1] + (won.targetId == 104 ? (int)won.amount : 0) }, new[] { Cards(101), Cards(104) });
        // The box's draw ends by showing what was won (a hero's first cards summon the hero first).
        Assert.True(Host.RunUntil(() => GameSession.Shown<ClaimRewardView>() || GameSession.Shown<SummonHeroView>(), 3000));
        BackToMainCity();
    }

    // Taps the shop's daily deal of the goods.
    private static void TapDeal(ShopTotalView shop, int goodsId)
    {
        ShopDailyDeal deal = shop.GetComponentsInChildren<ShopDailyDeal>(true)
            .First(d => d.gameObject.activeInHierarchy && d.shopDailyDeal is ActorGoodsDetailVO && ((ActorGoodsDetailVO)d.shopDailyDeal).goodsId == goodsId);
        UIEventTriggerInScrollRect.Get(deal).onClick(deal.gameObject);
    }

    // Taps the shop's cell of the promotion.
    private static void TapPromotion(ShopTotalView shop, int id)
    {
        // The cast makes both cell types one sequence of Component, so they can be searched
        // together.
        Component cell = shop.GetComponentsInChildren<ShopPromotionChest>(true).Cast<Component>().Concat(shop.GetComponentsInChildren<ShopPromotionCard>(true))
            .First(c => c.gameObject.activeInHierarchy && GameSession.Field<ShopPromotionSpecialVO>(c, "_promotion").promotion.id == id);
        UIEventTriggerInScrollRect.Get(cell).onClick(cell.gameObject);
    }

    // The store answers unpaid: the player is told, nothing is granted, no purchase is left open.
    private static void AssertUnpaid()
    {
        // The balance is read once the store has already answered. The comparison below then
        // catches a grant that comes afterwards.
        long crystal0 = GameData.actor.GetMoney(92).amount;
        Assert.True(Host.RunUntil(() => GameSession.Shown<Toast>()
            && GameSession.Field<UIText>(APIGame.viewManager.GetView<Toast>(), "_text").text == "The purchase was cancelled.", 600));
        Assert.Empty(GameUtil.InPurchasingIap);
        Assert.False(GameUtil.CheckMemberShip(MembershipParams.LOW));
        Assert.Equal(crystal0, GameData.actor.GetMoney(92).amount);
        // The toast is waited out, but not asserted, so the next test's toast checks start clear.
        Host.RunUntil(() => !GameSession.Shown<Toast>(), 1200);
    }

    // Makes the player a member of the plain membership (iap 601) for 30 days from now, its daily and weekly rewards due
    // today, or no member, by the test's own edit of the server stand-in's player state; the game learns it as it does,
    // at its next login.
    public static void SetMember(BootedGame game, bool member)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        // A null membership makes the player a non-member at the next login.
        ServerActor(game)["membership"] = !member ? null : JObject.FromObject(new
        {
            subscription = new { iapId = 601, subscriptionId = "membership_30", activeTime = now, expireTime = now + 30 * 86400000L, freeTrial = false, expireOverride = false },
            nextDailyClaimTime = 0,
            nextGuildRewardSentTime = now + 30 * 86400000L,
            nextWeeklyClaimTimes = new JObject { ["1"] = now - now % 86400000L },
            receivedAccumulateAwardDays = 0,
            isSynced = true,
        });
        // The new login runs until the game's own membership check agrees with the requested
        // state.
        LogInAgain(() => GameUtil.CheckMemberShip(MembershipParams.LOW) == member);
    }

    // The server stand-in's actor, which a test edits by its own call.
    private static JObject ServerActor(BootedGame game)
    {
        return GameSession.Field<JObject>(GameSession.ServerState(game), "Actor");
    }

    // In again, as the game re-syncs: it learns the server stand-in's state.
    private static void LogInAgain(Func<bool> until)
    {
        Assert.True(GameSession.RunLogin(() => GameUtil.BackToMainLoading(true), until));
        // The result is not asserted; the views are popped to the main city next anyway.
        Host.RunUntil(() => !GameSession.Shown<HUDView>(), 300);
        APIGame.viewManager.PopViewUntil<MainCityView>();
    }

    private ShopTotalView OpenShop()
    {
        Assert.True(_game.InMainCity);
        GameUtil.OpenShop(-1, true);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ShopTotalView>(), 900));
        // A few more steps after the shop shows, so its cards are active before they are searched.
        Host.RunUntil(() => false, 10);
        return APIGame.viewManager.GetView<ShopTotalView>();
    }

    // Buys the chest of the shop's chest slot as a player does: its card, then the buy button of its detail.
    private void BuyChest(int slot)
    {
        ShopTotalView shop = OpenShop();
        // The chest is picked by its slot field, not by its order among the cards.
        ShopChestCard chest = shop.GetComponentsInChildren<ShopChestCard>(true).First(c => c.gameObject.activeSelf && GameSession.Field<int>(c, "_slot") == slot);
        long crystal0 = GameData.actor.GetMoney(92).amount;
        UIEventTriggerInScrollRect.Get(chest).onClick(chest.gameObject);
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ShopLightingChestView>(), "_buyBtn"));
        // Each slot's chest costs 30 diamonds; the purchase is done once they are spent.
        Assert.True(Host.RunUntil(() => GameData.actor.GetMoney(92).amount == crystal0 - 30, 1200));
    }

    private static int Cards(int mercenaryId)
    {
        return GameData.actor.GetActorMercenary(mercenaryId).amount;
    }

    private static void Click(Component button)
    {
        UIEventTrigger.Get(button).onClick(button.gameObject);
    }

    private static void BackToMainCity()
    {
        APIGame.viewManager.PopViewUntil<MainCityView>();
        // Fails the test if the main city is not reached.
        Assert.True(GameSession.RunUntilMainCity());
    }
}
