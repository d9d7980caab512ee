// Stand-in for the game's servers: the economy's commands (shop, chests, real-money orders, membership, check-in and prizes).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal partial class Commands
    {
        // The economy's refusals.
        public const int ECO_NOT_ENOUGH_MONEY = 2001;
        public const int ECO_NOT_ENOUGH_CRYSTAL = 2002;
        public const int ECO_NOT_FOR_SALE = 2007;
        public const int ECO_ORDER_NOT_VALID = 2003;
        public const int ECO_ALREADY_CHECKED_IN = 2004;
        public const int ECO_ALREADY_COLLECTED = 2005;
        public const int ECO_NOT_A_MEMBER = 2006;

        private const int ECO_GOLD = 91;
        private const int ECO_CRYSTAL = 92;
        private const int ECO_MERCENARY = 1;
        private const int ECO_CURRENCY = 4;

        private readonly Random _ecoRandom = new Random();

        private const int ECO_ORDER_INITIATED = 1;
        private const int ECO_ORDER_COMPLETED = 2;

        // ---- real money ----

        // cmd=topupOptions: the store options (TopupOptionBoard) of the asked payment gateway.
        [GameCommand("topupOptions")]
        private JToken TopupOptions(NameValueCollection f)
        {
            var options = new JObject();
            foreach (KeyValuePair<string, JToken> method in (JObject)_state.Dashboards["topupOptions"])
            {
                var list = new JArray();
                foreach (JToken option in method.Value)
                {
                    if ((string)option["paymentGateway"] == f["paymentGateway"])
                    {
                        list.Add(option.DeepClone());
                    }
                }
                options[method.Key] = list;
            }
            return new JObject { ["status"] = 0, ["note"] = string.Empty, ["options"] = options };
        }

        // cmd=addOrder: opens an order (TopupOrder, INITIATED) for one of the store options; nothing is granted yet.
        [GameCommand("addOrder")]
        private JToken AddOrder(NameValueCollection f)
        {
            JObject option = FindTopupOption(EcoInt(f, "optionId"));
            if (option == null || EcoLong(f, "actorId") != _state.ActorId)
            {
                throw new ServerError(ECO_NOT_FOR_SALE, "no such topup option " + f["optionId"]);
            }
            JArray orders = (JArray)_state.Dashboards["orders"];
            var order = new JObject
            {
                ["id"] = 70001 + orders.Count,
                ["type"] = ECO_ORDER_INITIATED,
                ["userId"] = EcoLong(f, "userId"),
                ["gameId"] = option["gameId"],
                ["serverId"] = EcoInt(f, "serverId"),
                ["playerId"] = _state.ActorId,
                ["amount"] = option["amount"],
                ["currency"] = option["currency"],
                ["gameMoney"] = option["money"],
                ["optionId"] = option["id"],
                ["orderTime"] = Now(),
                ["paymentGateway"] = option["paymentGateway"],
                ["paymentMethod"] = option["paymentMethod"],
                ["orderStatus"] = 0,
            };
            orders.Add(order);
            return order.DeepClone();
        }

        // cmd=recallByGooglePlay: the store's receipt of a paid order. Only an INITIATED order whose receipt names its
        // product is completed, and only then are its diamonds granted.
        [GameCommand("recallByGooglePlay")]
        private JToken RecallByGooglePlay(NameValueCollection f)
        {
            JObject order = FindOrder(EcoLong(f, "orderId"));
            JObject receipt = string.IsNullOrEmpty(f["originalJson"]) ? null : JObject.Parse(f["originalJson"]);
            JObject option = order == null ? null : FindTopupOption((int)order["optionId"]);
            if (order == null || (int)order["type"] != ECO_ORDER_INITIATED || receipt == null || string.IsNullOrEmpty(f["signature"])
                || option == null || (string)receipt["productId"] != (string)option["productId"])
            {
                throw new ServerError(ECO_ORDER_NOT_VALID, "order not valid " + f["orderId"]);
            }
            order["type"] = ECO_ORDER_COMPLETED;
            order["transactionId"] = receipt["orderId"];
            order["transactionTime"] = Now();
            var acquisitions = new JArray();
            EcoAddMoney(ECO_CRYSTAL, (int)option["money"], acquisitions);
            return EcoChanged(true, acquisitions, ECO_CRYSTAL);
        }

        // cmd=syncSubscription: the store's subscription (SubscriptionVO) of an order. Only an order whose receipt the
        // server completed (recallByGooglePlay) for that product makes the actor a member, of its option's membership
        // for the option's days from the purchase; the answer's membership message tells the game. Else nothing is granted.
        [GameCommand("syncSubscription")]
        private JToken SyncSubscription(NameValueCollection f)
        {
            JObject subscription = string.IsNullOrEmpty(f["subscription"]) ? null : JObject.Parse(f["subscription"]);
            long orderId = 0;
            JObject order = subscription != null && long.TryParse((string)subscription["orderId"], out orderId) ? FindOrder(orderId) : null;
            JObject option = order == null ? null : FindTopupOption((int)order["optionId"]);
            JToken days = option == null ? null : _state.Dashboards["membershipDays"][option["gameOptionId"].ToString()];
            if (days == null || (int)order["type"] != ECO_ORDER_COMPLETED || (string)subscription["subscriptionId"] != (string)option["productId"])
            {
                throw new ServerError(ECO_ORDER_NOT_VALID, "subscription not valid " + orderId);
            }
            JObject membership = _state.Actor["membership"] as JObject ?? new JObject
            {
                ["nextDailyClaimTime"] = 0,
                ["nextGuildRewardSentTime"] = 0,
                ["nextWeeklyClaimTimes"] = new JObject(),
                ["receivedAccumulateAwardDays"] = 0,
            };
            long activeTime = (long)subscription["activeTime"];
            membership["subscription"] = new JObject
            {
                ["iapId"] = option["gameOptionId"],
                ["subscriptionId"] = option["productId"],
                ["activeTime"] = activeTime,
                ["expireTime"] = activeTime + (int)days * 86400000L,
                ["freeTrial"] = false,
                ["expireOverride"] = false,
            };
            membership["isSynced"] = true;
            _state.Actor["membership"] = membership;
            JObject answer = Result(true);
            answer["messages"] = new JObject { ["membership"] = new JArray(membership.DeepClone()) };
            return answer;
        }

        private JObject FindTopupOption(int id)
        {
            foreach (KeyValuePair<string, JToken> method in (JObject)_state.Dashboards["topupOptions"])
            {
                foreach (JToken option in method.Value)
                {
                    if ((int)option["id"] == id)
                    {
                        return (JObject)option;
                    }
                }
            }
            return null;
        }

        private JObject FindOrder(long id)
        {
            foreach (JToken order in _state.Dashboards["orders"])
            {
                if ((long)order["id"] == id)
                {
                    return (JObject)order;
                }
            }
            return null;
        }

        // ---- shop ----

        // cmd=buyCoins: gold for diamonds (the shop's money slot). Answers Result<bool> with the money changes.
        [GameCommand("buyCoins")]
        private JToken BuyCoins(NameValueCollection f)
        {
            JToken slot = _state.Dashboards["shopMoney"][f["slot"] ?? string.Empty];
            if (slot == null)
            {
                throw new ServerError(ECO_NOT_FOR_SALE, "no money slot " + f["slot"]);
            }
            var acquisitions = new JArray();
            EcoSpend(slot["price"], acquisitions);
            EcoAddMoney((int)slot["reward"]["currency"], (int)slot["reward"]["amount"], acquisitions);
            return EcoChanged(true, acquisitions, ECO_GOLD, ECO_CRYSTAL);
        }

        // cmd=buyFitness: stamina for diamonds, once more today. Answers Result<ActorDailyValue>.
        [GameCommand("buyFitness")]
        private JToken BuyFitness(NameValueCollection f)
        {
            JToken price = _state.Dashboards["fitnessPrice"];
            var acquisitions = new JArray();
            EcoSpend(price, acquisitions);
            JObject fitness = (JObject)_state.Actor["fitness"];
            fitness["value"] = (int)fitness["value"] + (int)price["fitness"];
            JObject daily = (JObject)_state.Actor["dailyValue"];
            daily["fitnessPurchaseCount"] = (int)daily["fitnessPurchaseCount"] + 1;
            JObject answer = EcoChanged(daily.DeepClone(), acquisitions, ECO_CRYSTAL);
            answer["changes"]["timeAttributes"] = new JObject { ["FITNESS"] = fitness.DeepClone() };
            return answer;
        }

        // cmd=buyChest: a chest of the shop's chest slot for diamonds, opened at once: its gold and cards are the
        // actor's. A slot with a "chest" (ActorStatefulChestVO) sells a chest whose cards are replaced or chosen
        // first: it is the actor's stateful chest (changes.statefulChest) until accepted. Answers Result<ActorChest>.
        [GameCommand("buyChest")]
        private JToken BuyChest(NameValueCollection f)
        {
            JToken slot = _state.Dashboards["shopChests"][f["slot"] ?? string.Empty];
            if (slot == null)
            {
                throw new ServerError(ECO_NOT_FOR_SALE, "no chest slot " + f["slot"]);
            }
            var acquisitions = new JArray();
            EcoSpend(slot["price"], acquisitions);
            if (slot["chest"] != null)
            {
                _state.Actor["statefulChest"] = slot["chest"].DeepClone();
                JObject bought = EcoChanged(slot["chest"].DeepClone(), acquisitions, ECO_CRYSTAL);
                bought["changes"]["statefulChest"] = slot["chest"].DeepClone();
                return bought;
            }
            EcoAddMoney(ECO_GOLD, (int)slot["gold"], acquisitions);
            JObject mercenaries = EcoAddCards((JObject)slot["cards"], acquisitions);
            var chest = new JObject
            {
                ["chestCode"] = slot["chestCode"],
                ["moneys"] = new JObject { [ECO_GOLD.ToString()] = slot["gold"] },
                ["mercenaries"] = slot["cards"].DeepClone(),
            };
            JObject answer = EcoChanged(chest, acquisitions, ECO_GOLD, ECO_CRYSTAL);
            answer["changes"]["mercenaries"] = mercenaries;
            return answer;
        }

        // cmd=replaceChestCards: one card of the actor's replaceable chest (cards=[id]) is swapped for the chest's next
        // replacement (seeded by chest code), a step a swap, one step a replacement. Answers Result<ActorStatefulChestVO>.
        [GameCommand("replaceChestCards")]
        private JToken ReplaceChestCards(NameValueCollection f)
        {
            JObject chest = EcoStatefulChest();
            JObject cards = (JObject)chest["mercenaries"];
            JObject steps = (JObject)chest["steps"];
            JArray replacements = _state.Dashboards["chestReplacements"][(string)chest["chestCode"]] as JArray;
            JArray asked = JArray.Parse(string.IsNullOrEmpty(f["cards"]) ? "[]" : f["cards"]);
            int sn = steps.Count + 1;
            if (replacements == null || sn > replacements.Count || asked.Count != 1 || cards[asked[0].ToString()] == null)
            {
                throw new ServerError(ECO_NOT_FOR_SALE, "no card to replace " + f["cards"]);
            }
            JArray initial = EcoIdValues(cards);
            JToken amount = cards[asked[0].ToString()];
            cards.Remove(asked[0].ToString());
            cards[replacements[sn - 1].ToString()] = amount;
            steps[sn.ToString()] = new JObject
            {
                ["stepSn"] = sn,
                ["initialMercenaries"] = initial,
                ["finalMercenaries"] = EcoIdValues(cards),
                ["actionTime"] = Now(),
            };
            return EcoStatefulAnswer(chest);
        }

        // cmd=acceptChestCards: the actor's stateful chest is accepted: its money and cards are the actor's.
        // Answers Result<ActorStatefulChestVO> with the acquisitions.
        [GameCommand("acceptChestCards")]
        private JToken AcceptChestCards(NameValueCollection f)
        {
            JObject chest = EcoStatefulChest();
            return EcoGrantChest(chest, (JObject)chest["mercenaries"]);
        }

        // cmd=selectChestCard: one of the two cards of a step (sn) of the actor's one-of-two chest is chosen; when
        // every step is chosen, the chest's money and the chosen cards are the actor's. Answers Result<ActorStatefulChestVO>.
        [GameCommand("selectChestCard")]
        private JToken SelectChestCard(NameValueCollection f)
        {
            JObject chest = EcoStatefulChest();
            JToken step = chest["steps"][f["sn"] ?? string.Empty];
            JToken choice = null;
            if (step != null && (long)step["actionTime"] <= 0)
            {
                foreach (JToken card in step["initialMercenaries"])
                {
                    if ((int)card["id"] == EcoInt(f, "mercenaryId"))
                    {
                        choice = card;
                    }
                }
            }
            if (choice == null)
            {
                throw new ServerError(ECO_NOT_FOR_SALE, "no card to choose " + f["mercenaryId"]);
            }
            step["finalMercenaries"] = new JArray(choice.DeepClone());
            step["actionTime"] = Now();
            var chosen = new JObject();
            foreach (KeyValuePair<string, JToken> done in (JObject)chest["steps"])
            {
                if ((long)done.Value["actionTime"] <= 0)
                {
                    return EcoStatefulAnswer(chest);
                }
                JToken card = done.Value["finalMercenaries"][0];
                string id = card["id"].ToString();
                chosen[id] = (int)card["value"] + (chosen[id] == null ? 0 : (int)chosen[id]);
            }
            return EcoGrantChest(chest, chosen);
        }

        private JObject EcoStatefulChest()
        {
            JObject chest = _state.Actor["statefulChest"] as JObject;
            if (chest == null)
            {
                throw new ServerError(ECO_NOT_FOR_SALE, "no chest being opened");
            }
            return chest;
        }

        private static JObject EcoStatefulAnswer(JObject chest)
        {
            JObject answer = Result(chest.DeepClone());
            answer["changes"] = new JObject { ["statefulChest"] = chest.DeepClone() };
            return answer;
        }

        // The stateful chest's money and the given cards are the actor's; the chest is done.
        private JObject EcoGrantChest(JObject chest, JObject cards)
        {
            var acquisitions = new JArray();
            var currencies = new List<int>();
            foreach (KeyValuePair<string, JToken> money in (JObject)chest["moneys"])
            {
                currencies.Add(int.Parse(money.Key));
                EcoAddMoney(int.Parse(money.Key), (int)money.Value, acquisitions);
            }
            JObject mercenaries = EcoAddCards(cards, acquisitions);
            _state.Actor["statefulChest"] = null;
            JObject answer = EcoChanged(chest, acquisitions, currencies.ToArray());
            answer["changes"]["mercenaries"] = mercenaries;
            return answer;
        }

        // The cards are the actor's; a hero it lacks joins it with them.
        private JObject EcoAddCards(JObject cards, JArray acquisitions)
        {
            var mercenaries = new JObject();
            foreach (KeyValuePair<string, JToken> card in cards)
            {
                JObject owned = (JObject)_state.Actor["mercenaries"][card.Key];
                if (owned == null)
                {
                    owned = new JObject { ["actorId"] = _state.ActorId, ["mercenaryId"] = int.Parse(card.Key), ["level"] = 1, ["amount"] = 0 };
                    _state.Actor["mercenaries"][card.Key] = owned;
                }
                owned["amount"] = (int)owned["amount"] + (int)card.Value;
                mercenaries[card.Key] = owned.DeepClone();
                acquisitions.Add(EcoAcquisition(ECO_MERCENARY, int.Parse(card.Key), (int)card.Value));
            }
            return mercenaries;
        }

        private static JArray EcoIdValues(JObject cards)
        {
            var list = new JArray();
            foreach (KeyValuePair<string, JToken> card in cards)
            {
                list.Add(new JObject { ["id"] = int.Parse(card.Key), ["value"] = card.Value });
            }
            return list;
        }

        // ---- the shop's offers (promotions, daily deals, lucky bag, lottery) ----

        private JObject EcoShopBoard
        {
            get { return (JObject)_state.Initial["shopDashboard"]; }
        }

        // cmd=buyPromotion: a promotion of the shop's dashboard, for its money ("iap" ones the store sells), while buys are
        // left: the price spent, its contents given (its cards; a chest's gold and cards, a replaceable chest kept as the
        // actor's stateful chest until accepted), the buy counted. Answers Result<ActorShopPromotionPurchaseResult>.
        [GameCommand("buyPromotion")]
        private JToken BuyPromotion(NameValueCollection f)
        {
            JObject offer = null;
            foreach (JToken promotion in (JArray)EcoShopBoard["promotions"])
            {
                if ((int)promotion["obj"]["promotion"]["id"] == EcoInt(f, "promotionId"))
                {
                    offer = (JObject)promotion;
                }
            }
            JObject bought = offer == null ? null : (JObject)offer["obj"]["promotion"];
            if (bought == null || (string)bought["priceType"] == "iap" || (long)offer["value"] >= (int)bought["repeatable"])
            {
                throw new ServerError(ECO_NOT_FOR_SALE, "no promotion " + f["promotionId"]);
            }
            var acquisitions = new JArray();
            EcoSpend(EcoPrice((string)bought["price"]), acquisitions);
            offer["value"] = (long)offer["value"] + 1;
            offer["obj"]["purchasable"] = (long)offer["value"] < (int)bought["repeatable"];
            JObject contents = (JObject)_state.Dashboards["promotionContents"][bought["id"].ToString()];
            int chestType = (int)bought["chest"]["type"];
            var chest = new JObject
            {
                ["chestCode"] = bought["chest"]["code"],
                ["moneys"] = new JObject { [ECO_GOLD.ToString()] = contents["gold"] },
                ["mercenaries"] = contents["cards"].DeepClone(),
            };
            var result = new JObject { ["dashboard"] = EcoShopBoard.DeepClone(), ["chestType"] = chestType, ["chest"] = chest };
            if (chestType == 2 || chestType == 3)
            {
                chest["steps"] = new JObject();
                _state.Actor["statefulChest"] = chest.DeepClone();
                JObject stateful = EcoChanged(result, acquisitions, ECO_CRYSTAL);
                stateful["changes"]["statefulChest"] = chest.DeepClone();
                return stateful;
            }
            if ((string)bought["rewardType"] != "chest")
            {
                result["chest"] = null;
            }
            else if (chestType == 4)
            {
                chest["initialMercenaries"] = new JArray(((JObject)contents["cards"]).Properties().Select(card => int.Parse(card.Name)));
            }
            EcoAddMoney(ECO_GOLD, (int)contents["gold"], acquisitions);
            JObject mercenaries = EcoAddCards((JObject)contents["cards"], acquisitions);
            JObject answer = EcoChanged(result, acquisitions, ECO_GOLD, ECO_CRYSTAL);
            answer["changes"]["mercenaries"] = mercenaries;
            return answer;
        }

        // cmd=buyGoods: a daily deal of the shop's goods not yet bought today (lastRefreshTime the list's): its price spent,
        // its reward given (a hero's cards, money, a chest's gold and cards), the deal marked bought.
        // Answers Result<GoodsPurchaseResult> (code 0, the goods after).
        [GameCommand("buyGoods")]
        private JToken BuyGoods(NameValueCollection f)
        {
            JObject goods = (JObject)EcoShopBoard["goods"];
            JObject deal = null;
            foreach (JToken detail in (JArray)goods["details"])
            {
                if ((int)detail["goodsId"] == EcoInt(f, "goodsId"))
                {
                    deal = (JObject)detail;
                }
            }
            if (deal == null || (int)deal["status"] != 0 || EcoLong(f, "lastRefreshTime") != (long)goods["lastRefreshTime"])
            {
                throw new ServerError(ECO_NOT_FOR_SALE, "no goods " + f["goodsId"]);
            }
            JToken price = deal["config"]["price"];
            var acquisitions = new JArray();
            EcoSpend(new JObject { ["currency"] = price["id"], ["amount"] = price["value"] }, acquisitions);
            deal["status"] = 1;
            JToken reward = deal["reward"];
            JObject cards = new JObject();
            int gold = 0;
            if ((int)reward["targetType"] == ECO_MERCENARY)
            {
                cards[reward["targetId"].ToString()] = reward["amount"];
            }
            else if ((int)reward["targetType"] == ECO_CURRENCY)
            {
                EcoAddMoney((int)reward["targetId"], (int)reward["amount"], acquisitions);
            }
            else
            {
                JToken chest = _state.Dashboards["goodsChests"][(string)reward["targetCode"]];
                gold = (int)chest["gold"];
                cards = (JObject)chest["cards"];
            }
            if (gold > 0)
            {
                EcoAddMoney(ECO_GOLD, gold, acquisitions);
            }
            JObject mercenaries = EcoAddCards(cards, acquisitions);
            JObject answer = EcoChanged(new JObject { ["code"] = 0, ["goods"] = goods.DeepClone() }, acquisitions, ECO_GOLD, ECO_CRYSTAL);
            answer["changes"]["mercenaries"] = mercenaries;
            return answer;
        }

        // cmd=drawLuckyBag: the lucky bag's next draw (slot = the draws made + 1) for its group's price: the draw's cards
        // given, and the bag's prize with them at the group's chance. Answers Result<ActorLuckyBagVO>.
        [GameCommand("drawLuckyBag")]
        private JToken DrawLuckyBag(NameValueCollection f)
        {
            JObject bag = (JObject)EcoShopBoard["luckyBag"];
            JArray draws = (JArray)bag["draws"];
            JToken group = bag["luckyBag"]["groups"][f["slot"] ?? string.Empty];
            if (EcoInt(f, "bagId") != (int)bag["luckyBag"]["id"] || group == null || EcoInt(f, "slot") != draws.Count + 1)
            {
                throw new ServerError(ECO_NOT_FOR_SALE, "no lucky bag draw " + f["slot"]);
            }
            var acquisitions = new JArray();
            EcoSpend(new JObject { ["currency"] = group["price"]["currencyId"], ["amount"] = group["price"]["amount"] }, acquisitions);
            JToken draw = _state.Dashboards["luckyBagDraws"][f["slot"]];
            bool hitPrize = _ecoRandom.Next(100) < (int)group["prizeChance"];
            var cards = new JObject { [draw["mercenaryId"].ToString()] = draw["amount"] };
            JToken prize = bag["luckyBag"]["prize"];
            if (hitPrize)
            {
                string id = prize["id"].ToString();
                cards[id] = (int)prize["value"] + (cards[id] == null ? 0 : (int)cards[id]);
            }
            draws.Add(new JObject { ["mercenaryId"] = draw["mercenaryId"], ["amount"] = draw["amount"], ["drawTime"] = Now(), ["hitPrize"] = hitPrize });
            JObject mercenaries = EcoAddCards(cards, acquisitions);
            JObject answer = EcoChanged(bag.DeepClone(), acquisitions, ECO_CRYSTAL);
            answer["changes"]["mercenaries"] = mercenaries;
            return answer;
        }

        // cmd=drawLottery: one of the lottery's rewards not yet drawn, at random, for the draw's price or a lottery token
        // (useToken): its rewards given. Answers Result<ActorLotteryRewardVO>.
        [GameCommand("drawLottery")]
        private JToken DrawLottery(NameValueCollection f)
        {
            JObject lottery = (JObject)EcoShopBoard["lottery"];
            List<JObject> left = ((JObject)lottery["rewards"]).Properties().Select(reward => (JObject)reward.Value).Where(reward => (long)reward["drawTime"] == 0).ToList();
            if (EcoInt(f, "lotteryId") != (int)lottery["lottery"]["id"] || left.Count == 0)
            {
                throw new ServerError(ECO_NOT_FOR_SALE, "nothing left to draw");
            }
            var acquisitions = new JArray();
            JObject tokens = (JObject)_state.Actor["actorValue"];
            if (f["useToken"] == "true")
            {
                if ((int)tokens["lotteryToken"] <= 0)
                {
                    throw new ServerError(ECO_NOT_ENOUGH_MONEY, "no lottery token");
                }
                tokens["lotteryToken"] = (int)tokens["lotteryToken"] - 1;
            }
            else
            {
                JToken cost = lottery["lottery"]["drawCost"];
                EcoSpend(new JObject { ["currency"] = cost["currencyId"], ["amount"] = cost["amount"] }, acquisitions);
            }
            JObject drawn = left[_ecoRandom.Next(left.Count)];
            drawn["drawTime"] = Now();
            var cards = new JObject();
            var currencies = new List<int> { ECO_CRYSTAL };
            foreach (JToken reward in drawn["rewards"])
            {
                if ((int)reward["targetType"] == ECO_MERCENARY)
                {
                    cards[reward["targetId"].ToString()] = reward["amount"];
                }
                else
                {
                    currencies.Add((int)reward["targetId"]);
                    EcoAddMoney((int)reward["targetId"], (int)reward["amount"], acquisitions);
                }
            }
            JObject mercenaries = EcoAddCards(cards, acquisitions);
            JObject answer = EcoChanged(drawn.DeepClone(), acquisitions, currencies.ToArray());
            answer["changes"]["mercenaries"] = mercenaries;
            return answer;
        }

        // A price "currency|amount" as the price EcoSpend takes.
        private static JObject EcoPrice(string price)
        {
            string[] parts = price.Split('|');
            return new JObject { ["currency"] = int.Parse(parts[0]), ["amount"] = int.Parse(parts[1]) };
        }

        // ---- check-in and prizes ----

        // cmd=prizeDashboard: Result<ActorPrizeDashboard>; the check-in time is the actor's.
        [GameCommand("prizeDashboard")]
        private JToken PrizeDashboard(NameValueCollection f)
        {
            JObject dashboard = (JObject)_state.Dashboards["prizeDashboard"].DeepClone();
            dashboard["checkInTime"] = _state.Actor["checkInRecord"]["time"];
            return Result(dashboard);
        }

        // cmd=checkIn: the next day's check-in (value), once a day: its reward is granted and the record moves to
        // the next day. Answers Result<ActorTimeAttribute>.
        [GameCommand("checkIn")]
        private JToken CheckIn(NameValueCollection f)
        {
            JObject record = (JObject)_state.Actor["checkInRecord"];
            if ((long)record["time"] > Now())
            {
                throw new ServerError(ECO_ALREADY_CHECKED_IN, "already checked in today");
            }
            int day = (int)record["value"] + 1;
            if (EcoInt(f, "value") != day || day > 30)
            {
                throw new ServerError(ECO_NOT_FOR_SALE, "no check-in of day " + f["value"]);
            }
            // The calendar's awards (check_in.award_code) are the seed's rewards in turn.
            JArray rewards = (JArray)_state.Dashboards["checkInRewards"];
            JToken reward = rewards[(day - 1) % rewards.Count];
            record["value"] = day;
            record["time"] = NextUtcMidnight();
            record["absoluteTime"] = Now();
            var acquisitions = new JArray();
            JObject answer;
            if ((int)reward["targetType"] == ECO_MERCENARY)
            {
                JObject owned = (JObject)_state.Actor["mercenaries"][reward["targetId"].ToString()];
                owned["amount"] = (int)owned["amount"] + (int)reward["amount"];
                acquisitions.Add(EcoAcquisition(ECO_MERCENARY, (int)reward["targetId"], (int)reward["amount"]));
                answer = EcoChanged(record.DeepClone(), acquisitions);
                answer["changes"]["mercenaries"] = new JObject { [reward["targetId"].ToString()] = owned.DeepClone() };
            }
            else
            {
                EcoAddMoney((int)reward["targetId"], (int)reward["amount"], acquisitions);
                answer = EcoChanged(record.DeepClone(), acquisitions, (int)reward["targetId"]);
            }
            answer["changes"]["timeAttributes"] = new JObject { ["CHECK_IN"] = record.DeepClone() };
            return answer;
        }

        // cmd=freeFitness: the free stamina of the current period, once. Answers Result<TimeValueBean>.
        [GameCommand("freeFitness")]
        private JToken FreeFitness(NameValueCollection f)
        {
            JObject taken = (JObject)_state.Dashboards["prizeDashboard"]["freeFitness"];
            string sn = null;
            foreach (KeyValuePair<string, JToken> period in taken)
            {
                if (!(bool)period.Value)
                {
                    sn = period.Key;
                    break;
                }
            }
            if (sn == null)
            {
                throw new ServerError(ECO_ALREADY_COLLECTED, "free stamina already taken");
            }
            taken[sn] = true;
            JObject fitness = (JObject)_state.Actor["fitness"];
            fitness["value"] = (int)fitness["value"] + (int)_state.Dashboards["freeFitness"][sn];
            JObject answer = EcoChanged(new JObject { ["id"] = int.Parse(sn), ["value"] = fitness["value"] }, new JArray());
            answer["changes"]["timeAttributes"] = new JObject { ["FITNESS"] = fitness.DeepClone() };
            return answer;
        }

        // ---- membership ----

        // cmd=membershipDashboard: Result<MembershipDashboard> from the player's membership, guild gifts and points.
        [GameCommand("membershipDashboard")]
        private JToken EcoMembershipDashboard(NameValueCollection f)
        {
            return Result(EcoMembershipBoard());
        }

        // cmd=collectMembershipRewards: the member's daily reward (rewardType 1) once a day, or the weekly one
        // (rewardType 2) in its day. Answers Result<ActorMembership> with the reward in the changes.
        [GameCommand("collectMembershipRewards")]
        private JToken CollectMembershipRewards(NameValueCollection f)
        {
            JObject membership = EcoMembership();
            int rewardType = EcoInt(f, "rewardType");
            if (rewardType != 1 && rewardType != 2)
            {
                throw new ServerError(ECO_NOT_FOR_SALE, "no membership reward " + rewardType);
            }
            var acquisitions = new JArray();
            if (!EcoCollectMembershipReward(membership, rewardType, acquisitions))
            {
                throw new ServerError(ECO_ALREADY_COLLECTED, rewardType == 1 ? "daily reward already collected" : "no weekly reward today");
            }
            return EcoChanged(membership.DeepClone(), acquisitions, (int)acquisitions[0]["targetId"]);
        }

        // cmd=collectAllMembershipRewards: every reward the member has waiting, the daily one and the weekly one in its
        // day. Answers Result<ActorMembershipRewardCollectResult> (the dashboard after) with the rewards in the changes.
        [GameCommand("collectAllMembershipRewards")]
        private JToken CollectAllMembershipRewards(NameValueCollection f)
        {
            JObject membership = EcoMembership();
            var acquisitions = new JArray();
            var currencies = new List<int>();
            for (int rewardType = 1; rewardType <= 2; rewardType++)
            {
                if (EcoCollectMembershipReward(membership, rewardType, acquisitions))
                {
                    currencies.Add((int)acquisitions[acquisitions.Count - 1]["targetId"]);
                }
            }
            if (acquisitions.Count == 0)
            {
                throw new ServerError(ECO_ALREADY_COLLECTED, "no membership reward waiting");
            }
            var result = new JObject { ["dashboard"] = EcoMembershipBoard(), ["collectedGifts"] = new JArray() };
            return EcoChanged(result, acquisitions, currencies.ToArray());
        }

        private JObject EcoMembership()
        {
            JObject membership = _state.Actor["membership"] as JObject;
            if (membership == null || (long)membership["subscription"]["expireTime"] < Now())
            {
                throw new ServerError(ECO_NOT_A_MEMBER, "not a member");
            }
            return membership;
        }

        // The member's reward of the type (1 daily, 2 weekly) if it waits: granted, and its next time set.
        private bool EcoCollectMembershipReward(JObject membership, int rewardType, JArray acquisitions)
        {
            if (rewardType == 1)
            {
                if ((long)membership["nextDailyClaimTime"] > Now())
                {
                    return false;
                }
                membership["nextDailyClaimTime"] = NextUtcMidnight();
            }
            else
            {
                JObject weekly = membership["nextWeeklyClaimTimes"] as JObject;
                string level = null;
                if (weekly != null)
                {
                    foreach (KeyValuePair<string, JToken> time in weekly)
                    {
                        if (Now() >= (long)time.Value && Now() < (long)time.Value + 86400000L)
                        {
                            level = time.Key;
                        }
                    }
                }
                if (level == null)
                {
                    return false;
                }
                weekly[level] = (long)weekly[level] + 7 * 86400000L;
            }
            JToken reward = _state.Dashboards["membershipRewards"][rewardType.ToString()];
            EcoAddMoney((int)reward["currency"], (int)reward["amount"], acquisitions);
            _state.Dashboards["membershipDashboard"]["membership"] = membership.DeepClone();
            return true;
        }

        private JObject EcoMembershipBoard()
        {
            JObject board = (JObject)_state.Dashboards["membershipDashboard"].DeepClone();
            board["membership"] = _state.Actor["membership"] == null ? null : _state.Actor["membership"].DeepClone();
            if (_state.Actor["membershipTime"] != null)
            {
                board["membershipTime"] = _state.Actor["membershipTime"].DeepClone();
            }
            return board;
        }

        // ---- helpers ----

        private void EcoSpend(JToken price, JArray acquisitions)
        {
            int currency = (int)price["currency"];
            int amount = (int)price["amount"];
            JObject money = (JObject)_state.Actor["money"];
            if ((long)money[currency.ToString()] < amount)
            {
                throw new ServerError(currency == ECO_CRYSTAL ? ECO_NOT_ENOUGH_CRYSTAL : ECO_NOT_ENOUGH_MONEY, "not enough money " + currency);
            }
            EcoAddMoney(currency, -amount, acquisitions);
        }

        private void EcoAddMoney(int currency, int amount, JArray acquisitions)
        {
            JObject money = (JObject)_state.Actor["money"];
            string key = currency.ToString();
            money[key] = (money[key] == null ? 0 : (long)money[key]) + amount;
            acquisitions.Add(EcoAcquisition(ECO_CURRENCY, currency, amount));
        }

        private static JObject EcoAcquisition(int targetType, int targetId, long amount)
        {
            return new JObject { ["id"] = 0, ["targetType"] = targetType, ["targetId"] = targetId, ["amount"] = amount };
        }

        // {"result":…,"changes":{acquisitions, money of the named currencies}}.
        private JObject EcoChanged(JToken result, JArray acquisitions, params int[] currencies)
        {
            var money = new JObject();
            foreach (int currency in currencies)
            {
                money[currency.ToString()] = _state.Actor["money"][currency.ToString()];
            }
            return new JObject
            {
                ["result"] = result,
                ["changes"] = new JObject { ["acquisitions"] = acquisitions, ["money"] = money },
            };
        }

        private static int EcoInt(NameValueCollection f, string name)
        {
            int value;
            return int.TryParse(f[name], out value) ? value : 0;
        }

        private static long EcoLong(NameValueCollection f, string name)
        {
            long value;
            return long.TryParse(f[name], out value) ? value : 0;
        }
    }
}
