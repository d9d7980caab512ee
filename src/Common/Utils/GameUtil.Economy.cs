using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide helpers of the economy: the shop, real-money purchases, membership, and the money analytics.
/// </summary>
public static partial class GameUtil
{
    private const int CRYSTAL_ID = 92;

    #region Membership

    /// <summary>
    /// True when the actor's membership (the level of its subscription's iap_membership row, known before the store's
    /// options are loaded) grants the benefit; LOW, ADVANCE and SUPER_ADVANCE ask for that level or a higher one.
    /// </summary>
    public static bool CheckMemberShip(MembershipParams membershipParams)
    {
        ActorMembership membership = GameData.actor != null ? GameData.actor.membership : null;
        // An expired subscription grants nothing. The expiry is compared with the server's clock,
        // so changing the device's clock has no effect on it.
        if (membership == null || membership.subscription.expireTime < TimeUtil.ServerMilliseconds)
        {
            return false;
        }
        IapMembership iapMembership = DataHelper.GetIapMembership(membership.subscription.iapId);
        // A subscription whose iap has no iap_membership row gets level 0, so it grants nothing.
        int level = iapMembership != null ? iapMembership.membershipId : 0;
        if (level <= 0)
        {
            return false;
        }
        int plainLevel = PlainMembershipLevel(membershipParams);
        // The plain levels are compared as numbers: a level-3 member passes LOW (1) and ADVANCE
        // (2). The other benefits are looked up in membership_config instead.
        if (plainLevel > 0)
        {
            return level >= plainLevel;
        }
        return MembershipGrants(level, membershipParams);
    }

    /// <summary>
    /// The lowest membership level that grants the benefit (0 when none does).
    /// </summary>
    public static int ConditionMembershipLevel(MembershipParams membershipParams)
    {
        int plainLevel = PlainMembershipLevel(membershipParams);
        // NONE and the plain levels skip the table scan. NONE gives 0.
        if (plainLevel > 0 || membershipParams == MembershipParams.NONE)
        {
            return plainLevel;
        }
        // The membership ids are collected without duplicates and sorted ascending, so the first
        // level that grants is the lowest one. For example, rows with ids 3, 1, 2, 1 give [1, 2,
        // 3].
        List<int> levels = new List<int>();
        List<IapMembership> memberships = DataHelper.GetIapMemberships();
        if (memberships != null)
        {
            foreach (IapMembership membership in memberships)
            {
                if (!levels.Contains(membership.membershipId))
                {
                    levels.Add(membership.membershipId);
                }
            }
        }
        levels.Sort();
        foreach (int level in levels)
        {
            if (MembershipGrants(level, membershipParams))
            {
                return level;
            }
        }
        return 0;
    }

    // The membership levels themselves (Actor: 1 low, 2 advanced, 3 super advanced); 0 for a benefit.
    private static int PlainMembershipLevel(MembershipParams membershipParams)
    {
        switch (membershipParams)
        {
            case MembershipParams.LOW:
                return 1;
            case MembershipParams.ADVANCE:
                return 2;
            case MembershipParams.SUPER_ADVANCE:
                return 3;
            default:
                return 0;
        }
    }

    // A level grants a benefit when its membership_config row has it, or the row it includes does.
    private static bool MembershipGrants(int level, MembershipParams membershipParams)
    {
        // seen stops the walk when the includes rows form a loop. For example, 3 includes 2, 2
        // includes 1, and 1 includes 3 checks each row once and then ends.
        List<int> seen = new List<int>();
        MembershipConfig config = DataHelper.GetMembershipConfig(level);
        while (config != null && !seen.Contains(config.membershipId))
        {
            seen.Add(config.membershipId);
            // Only a positive value counts. A 0 or negative column does not grant the benefit.
            if (MembershipConfigValue(config, membershipParams) > 0)
            {
                return true;
            }
            // An includes of 0 or less ends the chain.
            config = config.includes > 0 ? DataHelper.GetMembershipConfig(config.includes) : null;
        }
        return false;
    }

    private static int MembershipConfigValue(MembershipConfig config, MembershipParams membershipParams)
    {
        switch (membershipParams)
        {
            case MembershipParams.GUILD_DONATION:
                return config.guildDonation;
            case MembershipParams.ENDLESS_RAID:
                return config.endlessRaid;
            case MembershipParams.RUMBLE_TOWER:
                return config.rumbleTower;
            case MembershipParams.PVP:
                return config.pvpEventFreeChance;
            case MembershipParams.SEGPVP_FREE_CHANCE:
                return config.segpvpFreeChance;
            case MembershipParams.ENTRUST_TASK_WORKER:
                return config.entrustTaskWorker;
            default:
                return 0;
        }
    }

    #endregion

    #region Money analytics

    // Gold acquired (a chest's gold card …), with where it came from.
    public static void SendMoneyAcquiredEvent(int amount, string source, string description = null)
    {
        // Zero or negative amounts are not logged.
        if (amount <= 0)
        {
            return;
        }
        FBAnalytics.LogAcquireMoneyEvent(FBAnalytics.CONTENT_TYPE_GOLD, source, description ?? string.Empty, amount);
    }

    // The money of an acquisition (gold or crystals; none when the answer brought none).
    public static void SendMoneyAcquiredEvent(Acquisition acquisition, string source, string description = null)
    {
        if (acquisition == null || acquisition.amount <= 0)
        {
            return;
        }
        // Only CRYSTAL_ID is logged as crystals. Every other target is logged as gold.
        int contentType = acquisition.targetId == CRYSTAL_ID ? FBAnalytics.CONTENT_TYPE_CRYSTAL : FBAnalytics.CONTENT_TYPE_GOLD;
        FBAnalytics.LogAcquireMoneyEvent(contentType, source, description ?? string.Empty, (int)acquisition.amount);
    }

    // Gold spent on a product (a hero's upgrade, an item of the shop).
    public static void SendSpentMoneyEvent(int amount, string productName, string productId)
    {
        if (amount <= 0)
        {
            return;
        }
        FBAnalytics.LogSpentCreditsEvent(FBAnalytics.CONTENT_TYPE_GOLD, productId, productName, amount);
    }

    #endregion

    #region Shop

    /// <summary>
    /// Opens the shop on a page (ShopPage: a tab of the shop; -1 the first one shown). With refresh the shop's
    /// dashboard is fetched from the server first. The store's topup options are loaded once; the options the
    /// store sells go to the shop's view model with the dashboard notice.
    /// </summary>
    public static void OpenShop(int page, bool refresh = false)
    {
        // When the dashboard fetch fails the shop is not opened, and the dashboard keeps its old
        // value.
        if (refresh || GameData.initialBean.shopDashboard == null)
        {
            HUDView.Show();
            GameService.ShopDashboard(delegate(ServiceResponse response)
            {
                HUDView.Remove();
                if (CheckResponse(response))
                {
                    Result<ActorShopDashboard> result = response.message as Result<ActorShopDashboard>;
                    GameData.initialBean.shopDashboard = result.result;
                    ShowShop(page);
                }
            });
            return;
        }
        ShowShop(page);
    }

    private static void ShowShop(int page)
    {
        // The flag keeps the shop from being shown twice if the filter's callback runs more than
        // once. Later runs still notify the dashboard.
        bool shown = false;
        LoadShopOptions(page, delegate
        {
            if (!shown)
            {
                shown = true;
                APIGame.moduleManager.DispaterEventToModule("ShopModule", "ShopTotalModule_show", page);
            }
        });
    }

    // The store's topup options (loaded once) and the products the store sells go to the shop's view model with the
    // dashboard notice; then loaded (when given) is called.
    private static void LoadShopOptions(int page, Action loaded)
    {
        Action notify = delegate
        {
            Payment.FilterThirdPartyTopupOption(delegate(Dictionary<int, List<PaymentIap>> supportOptions, Dictionary<int, List<PaymentIap>> thirdPartyProducts)
            {
                ActorShopDashboard dashboard = GameData.initialBean.shopDashboard;
                if (dashboard != null)
                {
                    dashboard.Notify(ActorShopDashboard.SHOP_DASHBOARD_CHANGED, Tuple.Create(page, dashboard, new object[] { supportOptions, thirdPartyProducts }));
                }
                if (loaded != null)
                {
                    loaded();
                }
            });
        };
        // The first call loads the topup options and notifies once loading ends. Later calls reuse
        // the loaded board.
        if (Payment.topupOptionBoard == null)
        {
            Payment.InitPaymentList(notify);
        }
        else
        {
            notify();
        }
    }

    /// <summary>
    /// Opens the next chest a purchase brought (kept by AddPromotionResultBox), unless a chest is being opened.
    /// </summary>
    public static void CheckPromotionBox()
    {
        // The actor is needed for the chest's mercenaries. The kept boxes wait until there is one.
        if (_promotionResultBoxes.Count == 0 || GameData.actor == null)
        {
            return;
        }
        ViewManager viewManager = APIGame.viewManager;
        // Only one chest is opened at a time. The remaining boxes stay queued for the next call.
        if (viewManager.GetView<OpenChestView>() != null || viewManager.GetView<OpenReelectChestView>() != null
            || viewManager.GetView<OpenOneOfTwoChestView>() != null)
        {
            return;
        }
        // The boxes are opened in the order they were kept. The count check above makes this
        // non-null.
        ActorChest actorChest = TakePromotionResultBox();
        ChestVO chestVo = ChestVO.Initialize(GameData.actor.mercenaries);
        chestVo.Update(actorChest.chest.resource.animation, actorChest);
        APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenChestModule_show", chestVo);
    }

    private static ActorChest TakePromotionResultBox()
    {
        if (_promotionResultBoxes.Count == 0)
        {
            return null;
        }
        ActorChest actorChest = _promotionResultBoxes[0];
        _promotionResultBoxes.RemoveAt(0);
        return actorChest;
    }

    #endregion

    #region Real-money purchase

    /// <summary>
    /// Purchases need the store's topup options (loaded with the shop's dashboard); otherwise the player is told.
    /// </summary>
    public static bool CheckPurchaseEnabled()
    {
        // Purchases need the payment SDK and at least one loaded topup option.
        if (APIGame.paymentSdk == null || Payment.topupOptionBoard == null || Payment.topupOptionBoard.options == null
            || Payment.topupOptionBoard.options.Count == 0)
        {
            Toast.Show(APIGame.LOC_TEXT("SHOP_PURCHASE_DISABLED"), 2f, UITextStyleType.ERROR);
            return false;
        }
        return true;
    }

    /// <summary>
    /// A real-money purchase of a topup option (monthly card, membership …).
    /// </summary>
    public static void GamePurchase(TopupOption option)
    {
        GamePurchase(option, null, null);
    }

    /// <summary>
    /// Buys crystals; when the store has taken the payment the shop is told (ACTOR_BUY_CRYSTAL_SUCCESS).
    /// </summary>
    public static void BuyCrystal(TopupOption option)
    {
        if (option == null)
        {
            Toast.Show(APIGame.LOC_TEXT("SHOP_PURCHASE_DISABLED"), 2f, UITextStyleType.ERROR);
            return;
        }
        // CRYSTAL_TO_GREY is sent whether or not the store took the payment, so the shop's button
        // comes back either way.
        GamePurchase(option, null, delegate(bool paid)
        {
            DispatchToShop(ShopTotalView.CRYSTAL_TO_GREY, option.gameOptionId);
            if (paid)
            {
                GameData.actor.Notify(Actor.ACTOR_BUY_CRYSTAL_SUCCESS);
            }
        });
    }

    /// <summary>
    /// Buys a promotion sold for real money; when the store has taken the payment the promotion leaves the shop
    /// (ACTOR_BUY_PROMOTION_IAP) and a chest the server sent for it is opened (ACTOR_BUY_IAP_PROMOTION_SUCCESS).
    /// </summary>
    public static void BuyPromotion(TopupOption option, string name)
    {
        if (option == null)
        {
            Toast.Show(APIGame.LOC_TEXT("SHOP_PURCHASE_DISABLED"), 2f, UITextStyleType.ERROR);
            return;
        }
        int iapId = option.gameOptionId;
        // The promotion is looked up before buying, in the dashboard as it stands now. It is 0
        // when no iap-priced promotion matches.
        int promotionId = FindIapPromotionId(iapId);
        GamePurchase(option, name, delegate(bool paid)
        {
            if (!paid)
            {
                DispatchToShop(ShopTotalView.PROMOTION_TO_GREY, promotionId);
                return;
            }
            GameData.actor.Notify(Actor.ACTOR_BUY_PROMOTION_IAP, iapId);
            // The chest is taken out of the queue here, so CheckPromotionBox does not open it a
            // second time.
            ActorChest actorChest = TakePromotionResultBox();
            if (actorChest != null)
            {
                GameData.actor.Notify(Actor.ACTOR_BUY_IAP_PROMOTION_SUCCESS, actorChest);
            }
        });
    }

    /// <summary>
    /// Asks the store for the purchases the player already made (subscriptions …); the server checks them,
    /// then the crystals and the membership are read again from the server.
    /// </summary>
    public static void Restore()
    {
        if (APIGame.paymentSdk == null)
        {
            return;
        }
        HUDView.Show();
        APIGame.paymentSdk.Restore(delegate(SDKResult sdkResult)
        {
            HUDView.Remove();
            // A null result from the store counts as success, the same as in GamePurchase.
            if (sdkResult == null || sdkResult.IsOK)
            {
                SynActorCrystal();
                GameService.CheckActorMembership(delegate(ServiceResponse response)
                {
                    if (CheckResponse(response, false, true))
                    {
                        Result<ActorMembership> result = response.message as Result<ActorMembership>;
                        GameData.actor.membership = result.result;
                        GameData.actor.Notify(Actor.MEMBERSHIP_CHANGED);
                    }
                });
            }
            else
            {
                ShowPurchaseError(sdkResult);
            }
        });
    }

    /// <summary>
    /// Reads the actor's crystals again from the server (after a store's receipt was checked).
    /// </summary>
    public static void SynActorCrystal()
    {
        GameService.SyncActorData(delegate(ServiceResponse response)
        {
            if (CheckResponse(response, false, true))
            {
                Result<Actor> result = response.message as Result<Actor>;
                Money crystal;
                if (result != null && result.result != null && result.result.money != null
                    && result.result.money.TryGetValue(CRYSTAL_ID, out crystal) && crystal != null)
                {
                    GameData.actor.UpdateMoney(CRYSTAL_ID, crystal.amount);
                }
            }
        });
    }

    // The server opens an order (AddOrder), the channel's store takes the payment, and the store's SDK has the
    // server check the receipt (RecallBy…). What is bought comes only from the server's answers (their "topup",
    // "chest", "membership" … messages); the option stays in InPurchasingIap until the store answers, and an
    // unpaid or failed answer grants nothing and is told. onEnd gets whether the store took the payment.
    private static void GamePurchase(TopupOption option, string productName, Action<bool> onEnd)
    {
        if (option == null || APIGame.paymentSdk == null)
        {
            Toast.Show(APIGame.LOC_TEXT("SHOP_PURCHASE_DISABLED"), 2f, UITextStyleType.ERROR);
            if (onEnd != null)
            {
                onEnd(false);
            }
            return;
        }
        // A second purchase of an option still in InPurchasingIap is refused with a toast, and its
        // onEnd is never called. The first purchase's onEnd still comes.
        if (InPurchasingIap.ContainsKey(option.id))
        {
            Toast.Show(APIGame.LOC_TEXT("SHOP_TEXT_20"), 0.8f, UITextStyleType.ERROR);
            return;
        }
        // The mark is set before any asynchronous call. Every path after this line ends through
        // end, which removes it.
        InPurchasingIap[option.id] = true;

        Tuple<IapType, IapItemBase> iapItem = DataHelper.GetIapItem(option.gameOptionId);
        bool membership = iapItem != null && iapItem.First == IapType.Membership;
        if (string.IsNullOrEmpty(productName))
        {
            // The product name comes from the caller when given, then from the iap item's name,
            // then from the store's product id.
            productName = iapItem != null && iapItem.Second != null ? iapItem.Second.name : option.productId;
        }
        if (membership)
        {
            // MEMBERSHIP_DURING_PAYMENT is set to true here. end sets it back to false only for an
            // unpaid membership; a paid one leaves it as it is.
            superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, Actor.MEMBERSHIP_DURING_PAYMENT, true);
        }

        Action<bool> end = delegate(bool paid)
        {
            InPurchasingIap.Remove(option.id);
            if (!paid && membership)
            {
                superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, Actor.MEMBERSHIP_DURING_PAYMENT, false);
            }
            if (onEnd != null)
            {
                onEnd(paid);
            }
        };

        HUDView.Show();
        GameService.AddOrder(GameData.actor.user.id, GameData.actor.id, option.id.ToString(), GameData.currentServer.id,
            GameData.msInitData.gameUser.sessionId, "1", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (!CheckResponse(response))
            {
                end(false);
                return;
            }
            TopupOrder order = response.message as TopupOrder;
            if (order == null)
            {
                end(false);
                return;
            }
            // Checkout is logged only once the server has opened the order. The purchase is logged
            // only after the store answers OK.
            FBAnalytics.LogInitiatedCheckoutEvent(option.gameOptionId, productName, 1, option.currency ?? string.Empty, option.amount);
            Action<SDKResult> storeAnswer = delegate(SDKResult sdkResult)
            {
                // A null store result is treated as paid.
                if (sdkResult == null || sdkResult.IsOK)
                {
                    FBAnalytics.LogPurchasedEvent(option.gameOptionId, productName, 1, option.currency ?? string.Empty, option.amount);
                    end(true);
                }
                else
                {
                    ShowPurchaseError(sdkResult);
                    end(false);
                }
            };
            // Subscriptions go through the subscription call, which takes no currency or amount.
            if (option.IsSubscription())
            {
                APIGame.paymentSdk.PurchaseSubscription(order.id, option.productId, productName, string.Empty, storeAnswer);
            }
            else
            {
                APIGame.paymentSdk.Purchase(order.id, option.productId, productName, option.currency, option.amount, string.Empty, storeAnswer);
            }
        });
    }

    private static void ShowPurchaseError(SDKResult sdkResult)
    {
        // The store's own error message is shown when it has one. Otherwise the localized failure
        // text is shown.
        string message = sdkResult != null && sdkResult.error != null ? sdkResult.error.message : null;
        Toast.Show(string.IsNullOrEmpty(message) ? APIGame.LOC_TEXT("SHOP_PURCHASE_FAILED") : message, 2f, UITextStyleType.ERROR);
    }

    // The shop's promotion sold for the iap (its price), for the shop's buttons.
    private static int FindIapPromotionId(int iapId)
    {
        ActorShopDashboard dashboard = GameData.initialBean.shopDashboard;
        if (dashboard == null || dashboard.promotions == null)
        {
            return 0;
        }
        foreach (ObjectValueBean<ActorShopPromotionVO> promotion in dashboard.promotions)
        {
            // Only promotions priced "iap" are matched, by their string price read as an int. The
            // first match wins.
            if (promotion.obj.promotion.priceType == "iap" && Utils.CheckInt(promotion.obj.promotion.price) == iapId)
            {
                return promotion.obj.promotion.id;
            }
        }
        return 0;
    }

    // Gives the shop's buttons back after a purchase ended (the CRYSTAL_TO_GREY / PROMOTION_TO_GREY events).
    private static void DispatchToShop(string eventName, int id)
    {
        // When the shop is not open, nothing is dispatched.
        ShopTotalView shopView = APIGame.viewManager.GetView<ShopTotalView>();
        if (shopView != null)
        {
            superFunction.SuperFunction.Instance.DispatchEvent(shopView.gameObject, eventName, id, false);
        }
    }

    #endregion
}
