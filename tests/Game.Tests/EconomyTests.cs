using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 8-12: chests, the shop, real-money purchases, membership, check-in and prizes.
[Collection("game")]
public class EconomyTests
{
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

        Assert.True(Host.RunUntil(() => GameData.actor.GetMoney(91).amount == gold0 + 1000, 1200));
        Assert.Equal(crystal0 - 60, GameData.actor.GetMoney(92).amount);
        BackToMainCity();
    }

    [Fact]
    public void GoldCostingMoreDiamondsThanThePlayerHasIsNotBought()
    {
        ShopTotalView shop = OpenShop();
        ShopSupportCard bag = shop.GetComponentsInChildren<ShopSupportCard>(true).Where(c => c.gameObject.activeSelf).ElementAt(1);
        long gold0 = GameData.actor.GetMoney(91).amount;
        long crystal0 = GameData.actor.GetMoney(92).amount;
        Assert.True(crystal0 < 500);

        UIEventTriggerInScrollRect.Get(bag).onClick(bag.gameObject);
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ShopSupportDetailView>(), "_buyBtn"));

        Assert.True(Host.RunUntil(() => GameSession.Shown<DiamondNotEnoughView>(), 600));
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
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ShopChestDetailView>(), "_buyBtn"));

        Assert.True(Host.RunUntil(() => GameSession.Shown<OpenChestView>(), 1200));
        OpenChestView open = APIGame.viewManager.GetView<OpenChestView>();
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
            chest.onClick?.Invoke(chest.gameObject);
            return !GameSession.Field<GameObject>(open, "_reelectBg").activeSelf;
        }, 1200));
        UIEventTrigger.Get(cards[0]).onClick(cards[0].gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Field<ActorStatefulChestVO>(open, "_actorStatefulChestVO").steps.Count == 1, 1200));

        // The new card flies to the replaced one's place: the last replacement accepts the chest's cards.
        Assert.True(Host.RunUntil(() => Cards(103) == cards0[2] + 2, 1200));
        Assert.Equal(new[] { cards0[0], cards0[1] + 2 }, new[] { Cards(101), Cards(102) });
        Assert.Equal(gold0 + 20, GameData.actor.GetMoney(91).amount);
        Assert.Equal("Replacements left: 0/1", GameSession.Field<UIText>(open, "_reelectText").text);
        Assert.True(GameSession.Field<GameObject>(open, "_gotList").activeSelf);
        // A hero new to the player is shown first, until a tap on its screen; then a tap closes the chest.
        Assert.True(Host.RunUntil(() =>
        {
            GameObject hero = GameSession.Shown<SummonHeroView>() ? GameSession.Field<GameObject>(APIGame.viewManager.GetView<SummonHeroView>(), "bg") : null;
            if (hero != null && hero.activeSelf)
            {
                UIEventTrigger.Get(hero).onClick(hero);
            }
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
        Assert.True(Host.RunUntil(() => !GameSession.Shown<Toast>(), 1200));

        UIEventTriggerInScrollRect.Get(diamonds).onClick(diamonds.gameObject);

        Assert.True(Host.RunUntil(() => GameSession.Shown<Toast>()
            && GameSession.Field<UIText>(APIGame.viewManager.GetView<Toast>(), "_text").text == "The purchase was cancelled.", 300));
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
        Assert.Equal(30, days.Length);
        long gold0 = GameData.actor.GetMoney(91).amount;

        days[0].callback(GameSession.Field<CheckInDailyVO>(days[0], "_vo"), days[0].gameObject);
        Assert.True(GameSession.Shown<PrizeCheckInNormalView>());
        PrizeCheckInCard card = APIGame.viewManager.GetView<PrizeCheckInNormalView>().GetComponentsInChildren<PrizeCheckInCard>(true)[0];
        card.callback(GameSession.Field<CheckInDailyVO>(card, "_checkInDailyVo"));

        Assert.True(Host.RunUntil(() => GameData.actor.checkInRecord.value == 1, 1200));
        Assert.Equal(gold0 + 100, GameData.actor.GetMoney(91).amount);
        BackToMainCity();
    }

    [Fact]
    public void TheMemberCentreShowsTheDailyRewardAndItIsCollectedFromTheServer()
    {
        Assert.True(_game.InMainCity);
        // The daily reward comes back at UTC midnight: a claim in its last seconds would be open again at once.
        long toMidnight = 86400000L - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() % 86400000L;
        if (toMidnight < 30000)
        {
            System.Threading.Thread.Sleep((int)toMidnight + 1000);
        }
        ActorMembership membership = GameData.actor.membership;
        Assert.True(membership.subscription.expireTime > TimeUtil.ServerMilliseconds);
        Assert.True(membership.nextDailyClaimTime < TimeUtil.ServerMilliseconds);
        MainCityMonthlyCardView card = GameSession.Field<MainCityMonthlyCardView>(APIGame.viewManager.GetView<MainCityView>(), "monthlyCardView");
        // The game's own refresh of the main city's member button (sent when the membership changes).
        Game.DispatchEvent("MEMBERSHIP_SYNC");
        Assert.True(Host.RunUntil(() => GameSession.Field<GameObject>(card, "_redPointEffectObj").activeSelf, 1200));
        long crystal0 = GameData.actor.GetMoney(92).amount;

        Click(GameSession.Field<UIButton>(card, "_selfBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MemberCentreView>(), 1200));
        Host.RunUntil(() => false, 10);
        Assert.Equal("Member Centre", GameSession.Field<UIText>(APIGame.viewManager.GetView<MemberCentreView>(), "_titleText").text);
        MemberItem daily = APIGame.viewManager.GetView<MemberCentreView>().GetComponentsInChildren<MemberItem>(true)
            .First(i => i.gameObject.activeSelf && GameSession.Field<MemberItem.RewardType>(i, "_rewardType") == MemberItem.RewardType.DAILY_REWARD_ITEM);
        Assert.Equal("x200", GameSession.Field<UIText>(daily, "_amountText").text);
        Click(GameSession.Field<UIButton>(daily, "_getBtn"));

        Assert.True(Host.RunUntil(() => GameData.actor.GetMoney(92).amount == crystal0 + 200, 1200));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MailRewardView>(), 1200));
        MemberCentreView centre = APIGame.viewManager.GetView<MemberCentreView>();
        Assert.True(Host.RunUntil(() => GameSession.Field<MembershipDashboard>(centre, "_guildCentreDashboard").membership.nextDailyClaimTime > TimeUtil.ServerMilliseconds, 1200));
        Assert.False(daily.gameObject.activeSelf);
        Assert.False(GameSession.Field<UIButton>(centre, "_getAllBtn").interactable);
        BackToMainCity();
    }

    private ShopTotalView OpenShop()
    {
        Assert.True(_game.InMainCity);
        GameUtil.OpenShop(-1, true);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ShopTotalView>(), 900));
        Host.RunUntil(() => false, 10);
        return APIGame.viewManager.GetView<ShopTotalView>();
    }

    // Buys the chest of the shop's chest slot as a player does: its card, then the buy button of its detail.
    private void BuyChest(int slot)
    {
        ShopTotalView shop = OpenShop();
        ShopChestCard chest = shop.GetComponentsInChildren<ShopChestCard>(true).First(c => c.gameObject.activeSelf && GameSession.Field<int>(c, "_slot") == slot);
        long crystal0 = GameData.actor.GetMoney(92).amount;
        UIEventTriggerInScrollRect.Get(chest).onClick(chest.gameObject);
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ShopLightingChestView>(), "_buyBtn"));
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
        Assert.True(GameSession.RunUntilMainCity());
    }
}
