// Stand-in for the game's servers: the adventures (story raids and chapter chests, expeditions, endless war, trial tower).
using System;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal partial class Commands
    {
        // The refusals of the adventure commands.
        public const int ADV_SITE_NOT_OPEN = 4001;
        public const int ADV_NOT_ENOUGH_STARS = 4002;
        public const int ADV_CHEST_TAKEN = 4003;
        public const int ADV_NO_SUCH_TASK = 4004;
        public const int ADV_TASK_NOT_READY = 4005;
        public const int ADV_HERO_BUSY = 4006;
        public const int ADV_NOT_ENOUGH_FITNESS = 4007;
        public const int ADV_NO_CHALLENGE = 4008;

        private const int ADV_GOLD = 91;
        private const int ADV_SITE_STARS = 3;

        private readonly Random _advRandom = new Random(20240607);
        private long _advLastCombatId = 700000;
        private int _advNextEntrust;

        // ---- story ----

        // cmd=raidSite (chapterId, sn, count): sweeps a three-star site count times; each sweep costs the site's
        // fitness and earns its gold. Answers Result<RaidResult> (the acquisitions of each sweep) with the money and fitness.
        [GameCommand("raidSite")]
        private JToken RaidSite(NameValueCollection f)
        {
            JObject site = AdvActorSite(AdvInt(f, "chapterId"), AdvInt(f, "sn"));
            if (site == null || (int)site["status"] < 0)
            {
                throw new ServerError(ADV_SITE_NOT_OPEN, "the site is not open yet");
            }
            if ((int)site["status"] < ADV_SITE_STARS)
            {
                throw new ServerError(ADV_NOT_ENOUGH_STARS, "only a three-star site can be swept");
            }
            int count = Math.Max(1, AdvInt(f, "count"));
            JObject raid = (JObject)_state.Dashboards["adventureRaid"];
            int fitnessCost = (int)raid["fitness"] * count;
            JObject fitness = (JObject)_state.Actor["fitness"];
            if ((int)fitness["value"] < fitnessCost)
            {
                throw new ServerError(ADV_NOT_ENOUGH_FITNESS, "not enough stamina");
            }
            fitness["value"] = (int)fitness["value"] - fitnessCost;
            var rewards = new JArray();
            int gold = 0;
            for (int i = 0; i < count; i++)
            {
                int won = _advRandom.Next((int)raid["goldMin"], (int)raid["goldMax"] + 1);
                gold += won;
                rewards.Add(new JArray(AdvAcquisition(ADV_GOLD, won)));
            }
            site["dailyCount"] = (int)site["dailyCount"] + count;
            JObject answer = Result(new JObject { ["rewards"] = rewards });
            answer["changes"] = AdvMoneyChanges(ADV_GOLD, gold);
            answer["changes"]["timeAttributes"] = new JObject { ["FITNESS"] = fitness.DeepClone() };
            return answer;
        }

        // cmd=openCampaignChest (chapterId, sn): opens a star chest of the chapter that its stars have reached (the
        // chapter's campaignChests hold those not opened yet). Answers Result<ActorChest> with the gold and the chapter.
        [GameCommand("openCampaignChest")]
        private JToken OpenCampaignChest(NameValueCollection f)
        {
            JObject chapter = AdvActorChapter(AdvInt(f, "chapterId"));
            if (chapter == null)
            {
                throw new ServerError(ADV_SITE_NOT_OPEN, "the chapter is not open yet");
            }
            JObject reached = chapter["campaignChests"] as JObject;
            string sn = AdvInt(f, "sn").ToString();
            if (reached == null || reached[sn] == null)
            {
                throw new ServerError(AdvInt(f, "sn") <= (int)chapter["rewardedCampaignSn"] ? ADV_CHEST_TAKEN : ADV_NOT_ENOUGH_STARS,
                    "the chest cannot be opened");
            }
            string chestCode = (string)reached[sn];
            reached.Remove(sn);
            int gold = AdvChestGold(chestCode);
            JObject answer = Result(AdvChest(chestCode, gold));
            answer["changes"] = AdvMoneyChanges(ADV_GOLD, gold);
            answer["changes"]["chapters"] = new JArray(chapter.DeepClone());
            return answer;
        }

        // ---- expeditions (entrust tasks) ----

        // cmd=acceptEntrustTask (slot, mercenaries: a JSON list of hero ids): sends one free hero or more, up to the
        // task's slots, on an available task; each is kept with its level. Answers Result<ActorEntrustTaskVO>.
        [GameCommand("acceptEntrustTask")]
        private JToken AcceptEntrustTask(NameValueCollection f)
        {
            JObject task = AdvEntrustTask(f["slot"]);
            if ((int)task["status"] != 0)
            {
                throw new ServerError(ADV_TASK_NOT_READY, "the task is taken");
            }
            var heroes = new JObject();
            foreach (JToken hero in JArray.Parse(f["mercenaries"] ?? "[]"))
            {
                string id = hero.ToString();
                if (_state.Actor["mercenaries"][id] == null || AdvHeroOnTask(id))
                {
                    throw new ServerError(ADV_HERO_BUSY, "hero " + id + " cannot go");
                }
                heroes[id] = _state.Actor["mercenaries"][id]["level"];
            }
            if (heroes.Count == 0 || heroes.Count > (int)task["task"]["requirement"]["mercenaryAmount"])
            {
                throw new ServerError(ADV_HERO_BUSY, "no hero or more heroes than the task's slots");
            }
            task["status"] = 1;
            task["acceptTime"] = Now();
            task["mercenaries"] = heroes;
            return Result(task.DeepClone());
        }

        // cmd=rewardEntrustTask (slot): collects a completed task's gold and its reward's cards, each with the bonus of
        // a team above the task's level; the slot gets the next task of the pool. Answers Result<ActorEntrustTaskVO>
        // (the slot's new task) with the money and the cards.
        [GameCommand("rewardEntrustTask")]
        private JToken RewardEntrustTask(NameValueCollection f)
        {
            JObject task = AdvEntrustTask(f["slot"]);
            AdvCompleteIfDue(task);
            if ((int)task["status"] != 2)
            {
                throw new ServerError(ADV_TASK_NOT_READY, "the task is not completed");
            }
            JToken money = task["task"]["money"];
            JObject cards = AdvRewardCards(task["task"]["reward"], AdvEntrustRate(task));
            JObject answer = Result(AdvRefillSlot(task));
            answer["changes"] = AdvMoneyChanges((int)money["currencyId"], AdvWithBonus((int)money["amount"], AdvEntrustRate(task)));
            answer["changes"]["mercenaries"] = EcoAddCards(cards, (JArray)answer["changes"]["acquisitions"]);
            return answer;
        }

        // cmd=dismissEntrustTask (slot): drops a task that is not under way; the slot gets the next task of the pool.
        // Answers Result<ActorEntrustTaskVO> (the slot's new task).
        [GameCommand("dismissEntrustTask")]
        private JToken DismissEntrustTask(NameValueCollection f)
        {
            JObject task = AdvEntrustTask(f["slot"]);
            if ((int)task["status"] == 1)
            {
                throw new ServerError(ADV_TASK_NOT_READY, "the task is under way");
            }
            return Result(AdvRefillSlot(task));
        }

        // ---- endless war ----

        // cmd=endlessDashboard: Result<ActorEndlessDashboard>.
        [GameCommand("endlessDashboard")]
        private JToken EndlessDashboard(NameValueCollection f)
        {
            return Result(_state.Initial["endlessDashboard"].DeepClone());
        }

        // cmd=startEndlessCombat (chapterId, form): starts the chapter's endless battle while the day's challenge is
        // open (the dashboard's status becomes 1). Answers Result<EndlessCombatStartResult>.
        [GameCommand("startEndlessCombat")]
        private JToken StartEndlessCombat(NameValueCollection f)
        {
            JObject dashboard = AdvEndlessChallenge();
            JObject chapter = AdvEndlessChapter(dashboard, f["chapterId"]);
            dashboard["status"] = 1;
            dashboard["combat"] = new JObject { ["siteId"] = chapter["siteId"], ["combatStatus"] = string.Empty, ["bosses"] = "[]" };
            return Result(new JObject { ["combatId"] = ++_advLastCombatId, ["randomValues"] = AdvRandomValues() });
        }

        // cmd=endlessRaid (chapterId): sweeps a passed endless chapter instead of the day's challenge; its boss chest
        // waits (status 2). Answers Result<ActorEndlessDashboard>.
        [GameCommand("endlessRaid")]
        private JToken EndlessRaid(NameValueCollection f)
        {
            JObject dashboard = AdvEndlessChallenge();
            AdvEndlessChapter(dashboard, f["chapterId"]);
            if ((int)AdvActorChapter(AdvInt(f, "chapterId"))["status"] != 1)
            {
                throw new ServerError(ADV_SITE_NOT_OPEN, "only a passed chapter can be swept");
            }
            return AdvEndlessChest(dashboard, f["chapterId"]);
        }

        // cmd=endlessCombatOperation (operation): an operation of the battle under way. Answers Result<bool>.
        [GameCommand("endlessCombatOperation")]
        private JToken EndlessCombatOperation(NameValueCollection f)
        {
            if ((int)_state.Initial["endlessDashboard"]["status"] != 1)
            {
                throw new ServerError(NO_SUCH_COMBAT, "no endless battle under way");
            }
            return Result(true);
        }

        // cmd=finishEndlessCombat (report): takes the report of the battle under way; the bosses' final state is kept
        // and the chapter's boss chest waits (status 2). Answers Result<ActorEndlessDashboard>.
        [GameCommand("finishEndlessCombat")]
        private JToken FinishEndlessCombat(NameValueCollection f)
        {
            JObject dashboard = (JObject)_state.Initial["endlessDashboard"];
            JObject report = JObject.Parse(f["report"] ?? "{}");
            if ((int)dashboard["status"] != 1 || report["combatStatus"] == null || !(bool)report["combatStatus"]["over"])
            {
                throw new ServerError(NO_SUCH_COMBAT, "no endless battle under way is over");
            }
            CombatReports.Add(report);
            dashboard["combat"]["bosses"] = report["combatStatus"]["defenseTeam"].ToString(Newtonsoft.Json.Formatting.None);
            JProperty chapter = ((JObject)dashboard["chapters"]).Properties().First(c => (int)c.Value["siteId"] == (int)dashboard["combat"]["siteId"]);
            return AdvEndlessChest(dashboard, chapter.Name);
        }

        // cmd=openEndlessBossSlainChest: opens the dashboard's boss chest: its gold goes to the player; the day's
        // challenge is over (status 3) unless a bonus chance gives one more (status 0). Answers
        // Result<ActorEndlessDashboard> with the chest opened and the money.
        [GameCommand("openEndlessBossSlainChest")]
        private JToken OpenEndlessBossSlainChest(NameValueCollection f)
        {
            JObject dashboard = (JObject)_state.Initial["endlessDashboard"];
            JObject chest = dashboard["chest"] as JObject;
            if (chest == null)
            {
                throw new ServerError(ADV_CHEST_TAKEN, "no boss chest");
            }
            dashboard["status"] = (bool)dashboard["bonusChance"] ? 0 : 3;
            JObject answer = Result(dashboard.DeepClone());
            dashboard["chest"] = null;
            dashboard["bonusChance"] = false;
            answer["changes"] = AdvMoneyChanges(ADV_GOLD, (int)chest["moneys"][ADV_GOLD.ToString()]);
            return answer;
        }

        // ---- trial tower ----

        // cmd=trialDashboard: Result<ActorTrialDashboard>.
        [GameCommand("trialDashboard")]
        private JToken TrialDashboard(NameValueCollection f)
        {
            return Result(_state.Initial["trialDashboard"].DeepClone());
        }

        // cmd=startTrialCombat (chapterId, siteId, sn, lastRefreshTime, form): starts the battle of the chapter's open
        // room while challenges are left; the chapter becomes the one under way. Answers Result<TrialCombatStartResult>.
        [GameCommand("startTrialCombat")]
        private JToken StartTrialCombat(NameValueCollection f)
        {
            JObject dashboard = (JObject)_state.Initial["trialDashboard"];
            JObject site = AdvTrialSite(dashboard, f["chapterId"], f["sn"]);
            if ((int)site["status"] != 0 || (int)site["siteId"] != AdvInt(f, "siteId"))
            {
                throw new ServerError(ADV_SITE_NOT_OPEN, "the room is not open yet");
            }
            int battle = (int)dashboard["battleChapterId"];
            if (battle != 0 && battle != AdvInt(f, "chapterId"))
            {
                throw new ServerError(ADV_SITE_NOT_OPEN, "another floor is under way");
            }
            if (battle == 0)
            {
                int left = (int)_state.Dashboards["trialDailyChallenges"] + (int)dashboard["bonusChance"] - (int)dashboard["dailyChallengeCount"];
                if (left <= 0)
                {
                    throw new ServerError(ADV_NO_CHALLENGE, "no challenge left today");
                }
                dashboard["dailyChallengeCount"] = (int)dashboard["dailyChallengeCount"] + 1;
                dashboard["battleChapterId"] = AdvInt(f, "chapterId");
            }
            _openCombats[++_advLastCombatId] = AdvInt(f, "siteId");
            return Result(new JObject { ["combatId"] = _advLastCombatId, ["randomValues"] = new JArray(AdvRandomValues()) });
        }

        // cmd=finishTrialCombat (combatId, siteId, report): takes the report of a room's battle as finishCombat does (a room
        // won is finished and opens the next, the last gives the floor's chest). Answers Result<TrialCombatEndResult>: the
        // trial's state after it.
        [GameCommand("finishTrialCombat")]
        private JToken FinishTrialCombat(NameValueCollection f)
        {
            FinishCombat(f);
            JObject dashboard = (JObject)_state.Initial["trialDashboard"];
            return Result(new JObject
            {
                ["dailyChallengeCount"] = dashboard["dailyChallengeCount"],
                ["bonusChance"] = dashboard["bonusChance"],
                ["chapter"] = dashboard["chapters"][dashboard["battleChapterId"].ToString()].DeepClone(),
                ["chest"] = dashboard["chest"].DeepClone(),
            });
        }

        // cmd=cancelTrialChallenge (chapterId): gives up the floor under way; its rooms are closed again but the first.
        // Answers Result<TrialCancelResult>.
        [GameCommand("cancelTrialChallenge")]
        private JToken CancelTrialChallenge(NameValueCollection f)
        {
            JObject dashboard = (JObject)_state.Initial["trialDashboard"];
            if ((int)dashboard["battleChapterId"] != AdvInt(f, "chapterId"))
            {
                throw new ServerError(ADV_SITE_NOT_OPEN, "the floor is not under way");
            }
            JObject chapter = (JObject)dashboard["chapters"][f["chapterId"]];
            foreach (JProperty site in ((JObject)chapter["sites"]).Properties())
            {
                site.Value["status"] = (int)site.Value["sn"] == 1 ? 0 : -1;
            }
            dashboard["battleChapterId"] = 0;
            return Result(new JObject { ["chapter"] = chapter.DeepClone() });
        }

        // cmd=openTrialChest: opens the tower's chest won: its gold goes to the player. Answers Result<ActorTrialDashboard>
        // with the money.
        [GameCommand("openTrialChest")]
        private JToken OpenTrialChest(NameValueCollection f)
        {
            JObject dashboard = (JObject)_state.Initial["trialDashboard"];
            JObject chest = dashboard["chest"] as JObject;
            if (chest == null)
            {
                throw new ServerError(ADV_CHEST_TAKEN, "no tower chest");
            }
            dashboard["chest"] = null;
            JObject answer = Result(dashboard.DeepClone());
            answer["changes"] = AdvMoneyChanges(ADV_GOLD, (int)chest["moneys"][ADV_GOLD.ToString()]);
            return answer;
        }

        // ---- helpers ----

        private static int AdvInt(NameValueCollection f, string name)
        {
            int value;
            return int.TryParse(f[name], out value) ? value : 0;
        }

        // The actor's chapter of that config id (any chapter type), or null when it is not open.
        private JObject AdvActorChapter(int chapterId)
        {
            foreach (JProperty type in ((JObject)_state.Actor["chapters"]).Properties())
            {
                foreach (JProperty chapter in ((JObject)type.Value).Properties())
                {
                    if ((int)chapter.Value["chapterId"] == chapterId)
                    {
                        return (JObject)chapter.Value;
                    }
                }
            }
            return null;
        }

        private JObject AdvActorSite(int chapterId, int sn)
        {
            JObject chapter = AdvActorChapter(chapterId);
            return chapter == null ? null : chapter["sites"][sn.ToString()] as JObject;
        }

        private JObject AdvEntrustTask(string slot)
        {
            JObject task = _state.Initial["entrustTaskDashboard"]["tasks"][slot ?? string.Empty] as JObject;
            if (task == null)
            {
                throw new ServerError(ADV_NO_SUCH_TASK, "no task in slot " + slot);
            }
            return task;
        }

        // A task under way is over once its duration has passed since it was accepted: a team below the task's level
        // (rate < 1) succeeds with that chance, else it fails (status 3).
        private void AdvCompleteIfDue(JObject task)
        {
            if ((int)task["status"] == 1 && (long)task["acceptTime"] + (long)task["task"]["duration"] <= Now())
            {
                task["failure"] = _advRandom.NextDouble() >= AdvEntrustRate(task);
                task["status"] = (bool)task["failure"] ? 3 : 2;
            }
        }

        // The rate the formation shows: the team's levels over the task's required level.
        private static double AdvEntrustRate(JObject task)
        {
            return (double)((JObject)task["mercenaries"]).Properties().Sum(p => (int)p.Value) / (int)task["task"]["requirement"]["totalLevel"];
        }

        // An amount with the bonus the formation names for a rate above 1.
        private static int AdvWithBonus(int amount, double rate)
        {
            return amount + Math.Max(0, (int)Math.Floor(rate * amount - amount));
        }

        // The slot's next task: the next of the seed's pool, available.
        private JObject AdvRefillSlot(JObject task)
        {
            JArray pool = (JArray)_state.Dashboards["entrustTaskPool"];
            JObject next = new JObject
            {
                ["slot"] = task["slot"],
                ["status"] = 0,
                ["createTime"] = Now(),
                ["acceptTime"] = 0,
                ["mercenaries"] = new JObject(),
                ["failure"] = false,
                ["task"] = pool[_advNextEntrust++ % pool.Count].DeepClone(),
            };
            _state.Initial["entrustTaskDashboard"]["tasks"][task["slot"].ToString()] = next;
            return (JObject)next.DeepClone();
        }

        // The cards of a task's reward: its amount with the bonus of one of the player's heroes of its rarity, drawn.
        private JObject AdvRewardCards(JToken reward, double rate)
        {
            string[] heroes = ((JObject)_state.Actor["mercenaries"]).Properties().Select(p => p.Name)
                .Where(id => (int?)HeroRules["rarity"][id] == (int)reward["rarity"]).ToArray();
            return heroes.Length == 0 ? new JObject() : new JObject { [heroes[_advRandom.Next(heroes.Length)]] = AdvWithBonus((int)reward["amount"], rate) };
        }

        private bool AdvHeroOnTask(string mercenaryId)
        {
            foreach (JProperty slot in ((JObject)_state.Initial["entrustTaskDashboard"]["tasks"]).Properties())
            {
                int status = (int)slot.Value["status"];
                if ((status == 1 || status == 2) && slot.Value["mercenaries"][mercenaryId] != null)
                {
                    return true;
                }
            }
            return false;
        }

        private JObject AdvEndlessChapter(JObject dashboard, string chapterId)
        {
            JObject chapter = dashboard["chapters"][chapterId ?? string.Empty] as JObject;
            int id;
            int.TryParse(chapterId, out id);
            if (chapter == null || AdvActorChapter(id) == null)
            {
                throw new ServerError(ADV_SITE_NOT_OPEN, "the endless chapter is not open yet");
            }
            return chapter;
        }

        // The endless dashboard while the day's challenge is open (status 0).
        private JObject AdvEndlessChallenge()
        {
            JObject dashboard = (JObject)_state.Initial["endlessDashboard"];
            if ((int)dashboard["status"] != 0)
            {
                throw new ServerError(ADV_NO_CHALLENGE, "the endless war is done today");
            }
            return dashboard;
        }

        // The chapter's boss chest waits on the dashboard (status 2); answers the dashboard.
        private JToken AdvEndlessChest(JObject dashboard, string chapterId)
        {
            string chestCode = (string)_state.Dashboards["endlessChests"][chapterId];
            dashboard["chest"] = AdvChest(chestCode, AdvChestGold(chestCode));
            dashboard["status"] = 2;
            return Result(dashboard.DeepClone());
        }

        // A trial room won (finishCombat): it is finished and the floor's next room opens; the last room won gives the
        // floor's chest.
        private void AdvTrialRoomWon(int siteId)
        {
            JObject dashboard = (JObject)_state.Initial["trialDashboard"];
            foreach (JProperty chapter in ((JObject)dashboard["chapters"]).Properties())
            {
                JObject sites = (JObject)chapter.Value["sites"];
                JObject site = sites[(siteId % 100).ToString()] as JObject;
                if (site != null && (int)site["siteId"] == siteId)
                {
                    site["status"] = 1;
                    JObject next = sites[(siteId % 100 + 1).ToString()] as JObject;
                    if (next != null)
                    {
                        next["status"] = 0;
                    }
                    else
                    {
                        string chestCode = (string)_state.Dashboards["trialChests"][chapter.Name];
                        dashboard["chest"] = AdvChest(chestCode, AdvChestGold(chestCode));
                    }
                }
            }
        }

        private static JObject AdvTrialSite(JObject dashboard, string chapterId, string sn)
        {
            JObject chapter = dashboard["chapters"][chapterId ?? string.Empty] as JObject;
            JObject site = chapter == null ? null : chapter["sites"][sn ?? string.Empty] as JObject;
            if (site == null)
            {
                throw new ServerError(ADV_SITE_NOT_OPEN, "the floor is not open yet");
            }
            return site;
        }

        // The gold of a chest: drawn from the chest's range in the seed.
        private int AdvChestGold(string chestCode)
        {
            JToken range = _state.Dashboards["adventureChestGold"][chestCode ?? string.Empty];
            return range == null ? 0 : _advRandom.Next((int)range[0], (int)range[1] + 1);
        }

        private static JObject AdvChest(string chestCode, int gold)
        {
            return new JObject
            {
                ["chestCode"] = chestCode,
                ["moneys"] = new JObject { [ADV_GOLD.ToString()] = gold },
                ["mercenaries"] = new JObject(),
            };
        }

        private static JObject AdvAcquisition(int currency, long amount)
        {
            return new JObject { ["id"] = 0, ["targetType"] = 4, ["targetId"] = currency, ["amount"] = amount, ["targetCode"] = string.Empty };
        }

        // Adds the amount to the actor's money; answers the ActorChanges of it.
        private JObject AdvMoneyChanges(int currency, long amount)
        {
            JObject money = (JObject)_state.Actor["money"];
            long now = (money[currency.ToString()] == null ? 0 : (long)money[currency.ToString()]) + amount;
            money[currency.ToString()] = now;
            return new JObject
            {
                ["money"] = new JObject { [currency.ToString()] = now },
                ["acquisitions"] = new JArray(AdvAcquisition(currency, amount)),
            };
        }

        private JArray AdvRandomValues()
        {
            var values = new JArray();
            for (int i = 0; i < 256; i++)
            {
                values.Add(Math.Round(_advRandom.NextDouble(), 4));
            }
            return values;
        }
    }
}
