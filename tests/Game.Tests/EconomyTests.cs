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

        Assert.True(Host.RunUntil(() => GameData.actor.GetMoney(91).amount == gold0 + 1000, 300));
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

        Assert.True(Host.RunUntil(() => GameSession.Shown<DiamondNotEnoughView>(), 60));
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

        Assert.True(Host.RunUntil(() => GameSession.Shown<OpenChestView>(), 300));
        OpenChestView open = APIGame.viewManager.GetView<OpenChestView>();
        Assert.Equal(3, GameSession.Field<List<ChestCardVO>>(open, "_chestData").Count);
        Assert.Equal(cards0 + 2, GameData.actor.GetActorMercenary(101).amount);
        Assert.Equal(crystal0 - 50, GameData.actor.GetMoney(92).amount);

        BackToMainCity();
    }

    [Fact]
    public void ABuyOfDiamondsIsLeftUnpaidByTheStoreGrantsNothingAndThePlayerIsTold()
    {
        ShopTotalView shop = OpenShop();
        ShopCrystalCard diamonds = shop.GetComponentsInChildren<ShopCrystalCard>(true).First(c => c.gameObject.activeSelf);
        long crystal0 = GameData.actor.GetMoney(92).amount;
        Assert.True(Host.RunUntil(() => !GameSession.Shown<Toast>(), 300));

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

        Assert.True(Host.RunUntil(() => GameData.actor.GetMoney(92).amount == crystal0 + 80, 300));
        Assert.False(UnityPlayerActivity.PayNextPayment);
        Assert.Empty(GameUtil.InPurchasingIap);
        BackToMainCity();
    }

    [Fact]
    public void TheDayIsCheckedInFromTheCalendarAndItsGoldGranted()
    {
        Assert.True(_game.InMainCity);
        APIGame.moduleManager.DispaterEventToModule("CheckInModule", ModuleConstants.CheckInModule_show, null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<PrizeCheckInMainPageView>(), 300));
        PrizeCheckInMainPageView calendar = APIGame.viewManager.GetView<PrizeCheckInMainPageView>();
        PrizeCheckInCardItem[] days = calendar.GetComponentsInChildren<PrizeCheckInCardItem>(true);
        Assert.Equal(30, days.Length);
        long gold0 = GameData.actor.GetMoney(91).amount;

        days[0].callback(GameSession.Field<CheckInDailyVO>(days[0], "_vo"), days[0].gameObject);
        Assert.True(GameSession.Shown<PrizeCheckInNormalView>());
        PrizeCheckInCard card = APIGame.viewManager.GetView<PrizeCheckInNormalView>().GetComponentsInChildren<PrizeCheckInCard>(true)[0];
        card.callback(GameSession.Field<CheckInDailyVO>(card, "_checkInDailyVo"));

        Assert.True(Host.RunUntil(() => GameData.actor.checkInRecord.value == 1, 300));
        Assert.Equal(gold0 + 100, GameData.actor.GetMoney(91).amount);
        BackToMainCity();
    }

    [Fact]
    public void TheMemberCentreShowsTheDailyRewardAndItIsCollectedFromTheServer()
    {
        Assert.True(_game.InMainCity);
        ActorMembership membership = GameData.actor.membership;
        Assert.True(membership.subscription.expireTime > TimeUtil.ServerMilliseconds);
        Assert.True(membership.nextDailyClaimTime < TimeUtil.ServerMilliseconds);
        MainCityMonthlyCardView card = GameSession.Field<MainCityMonthlyCardView>(APIGame.viewManager.GetView<MainCityView>(), "monthlyCardView");
        // The game's own refresh of the main city's member button (sent when the membership changes).
        Game.DispatchEvent("MEMBERSHIP_SYNC");
        Assert.True(Host.RunUntil(() => GameSession.Field<GameObject>(card, "_redPointEffectObj").activeSelf, 300));
        long crystal0 = GameData.actor.GetMoney(92).amount;

        Click(GameSession.Field<UIButton>(card, "_selfBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MemberCentreView>(), 300));
        Host.RunUntil(() => false, 10);
        Assert.Equal("Member Centre", GameSession.Field<UIText>(APIGame.viewManager.GetView<MemberCentreView>(), "_titleText").text);
        MemberItem daily = APIGame.viewManager.GetView<MemberCentreView>().GetComponentsInChildren<MemberItem>(true)
            .First(i => i.gameObject.activeSelf && GameSession.Field<MemberItem.RewardType>(i, "_rewardType") == MemberItem.RewardType.DAILY_REWARD_ITEM);
        Assert.Equal("x200", GameSession.Field<UIText>(daily, "_amountText").text);
        Click(GameSession.Field<UIButton>(daily, "_getBtn"));

        Assert.True(Host.RunUntil(() => GameData.actor.GetMoney(92).amount == crystal0 + 200, 300));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MailRewardView>(), 300));
        MemberCentreView centre = APIGame.viewManager.GetView<MemberCentreView>();
        Assert.True(Host.RunUntil(() => GameSession.Field<MembershipDashboard>(centre, "_guildCentreDashboard").membership.nextDailyClaimTime > TimeUtil.ServerMilliseconds, 300));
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
