// Stand-in for the game's servers: the battle commands of the combat core (a site's battle opened and its report taken).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal partial class Commands
    {
        // The refusals of the battle commands.
        public const int NO_SUCH_SITE = 3001;
        public const int NO_SUCH_COMBAT = 3002;
        public const int BAD_REPORT = 3003;

        // How many random numbers a battle is given (the combat script goes round them).
        private const int RANDOM_VALUES = 256;

        // The battles opened and not yet reported: combat id → site id.
        private readonly Dictionary<long, int> _openCombats = new Dictionary<long, int>();
        private long _lastCombatId = 500000;
        private readonly Random _combatRandom = new Random(20240601);

        // The reports taken, the last one last (what the player sent, for the tests to read).
        public readonly List<JObject> CombatReports = new List<JObject>();

        // cmd=startCombat (siteId, form): opens the site's battle. Answers Result<CombatStartResult>: its id and the
        // random numbers the combat script draws from.
        [GameCommand("startCombat")]
        private JToken StartCombat(NameValueCollection f)
        {
            int siteId;
            if (!int.TryParse(f["siteId"], out siteId) || siteId <= 0)
            {
                throw new ServerError(NO_SUCH_SITE, "no site " + f["siteId"]);
            }
            long combatId = ++_lastCombatId;
            _openCombats[combatId] = siteId;
            JArray randomValues = new JArray();
            for (int i = 0; i < RANDOM_VALUES; i++)
            {
                randomValues.Add(Math.Round(_combatRandom.NextDouble(), 4));
            }
            return Result(new JObject
            {
                ["combatId"] = combatId,
                ["randomValues"] = randomValues,
                ["droppings"] = new JObject(),
            });
        }

        // cmd=finishCombat (combatId, siteId, report): takes the report of an opened battle. A won battle earns stars
        // (3, less one for each hero lost, at least 1), kept as the site's status when better, opens the next site of
        // the chapter and, won the first time, grants the site's award; a lost one earns none. Answers Result<int> (the
        // stars) with the changed chapter and the award.
        [GameCommand("finishCombat")]
        private JToken FinishCombat(NameValueCollection f)
        {
            long combatId;
            int siteId;
            if (!long.TryParse(f["combatId"], out combatId) || !_openCombats.TryGetValue(combatId, out siteId)
                || f["siteId"] != siteId.ToString())
            {
                throw new ServerError(NO_SUCH_COMBAT, "no battle " + f["combatId"] + " at site " + f["siteId"]);
            }
            JObject report;
            try
            {
                report = JObject.Parse(f["report"] ?? string.Empty);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                throw new ServerError(BAD_REPORT, "the report is not JSON");
            }
            JObject status = report["combatStatus"] as JObject;
            if (status == null || !(bool)status["over"])
            {
                throw new ServerError(BAD_REPORT, "the battle of the report is not over");
            }
            _openCombats.Remove(combatId);
            CombatReports.Add(report);

            int stars = 0;
            if ((int)status["status"] == 1)
            {
                int lost = 0;
                foreach (JToken role in (JArray)status["attackTeam"])
                {
                    if ((int)role["hp"] <= 0)
                    {
                        lost++;
                    }
                }
                stars = Math.Max(1, 3 - lost);
            }
            JObject answer = Result(stars);
            JObject changes = stars > 0 ? MarkSite(siteId, stars) : null;
            if (stars > 0)
            {
                AdvTrialRoomWon(siteId);
            }
            if (changes != null)
            {
                answer["changes"] = changes;
            }
            return answer;
        }

        // The site's status becomes the stars when better, and the next site of its chapter (the config's) opens; a site
        // won the first time grants its award. Answers the changes: the chapter and the award.
        private JObject MarkSite(int siteId, int stars)
        {
            JObject chapters = _state.Actor["chapters"] as JObject;
            if (chapters == null)
            {
                return null;
            }
            foreach (JProperty type in chapters.Properties())
            {
                foreach (JProperty chapterProperty in ((JObject)type.Value).Properties())
                {
                    JObject chapter = (JObject)chapterProperty.Value;
                    JObject sites = chapter["sites"] as JObject;
                    if (sites == null)
                    {
                        continue;
                    }
                    foreach (JProperty siteProperty in sites.Properties())
                    {
                        JObject site = (JObject)siteProperty.Value;
                        if ((int)site["siteId"] != siteId)
                        {
                            continue;
                        }
                        JObject changes = (int)site["status"] == 0 ? SiteAward(siteId) : new JObject();
                        site["status"] = Math.Max((int)site["status"], stars);
                        foreach (Dictionary<string, object> row in ConfigRows("SELECT n.id, n.sn FROM site s JOIN site n ON n.chapter_id = s.chapter_id AND n.sn = s.sn + 1 WHERE s.id = ?", siteId))
                        {
                            JObject next = sites[row["sn"].ToString()] as JObject;
                            if (next == null)
                            {
                                sites[row["sn"].ToString()] = next = new JObject { ["actorId"] = _state.ActorId, ["siteId"] = (long)row["id"], ["status"] = -1, ["dailyCount"] = 0, ["dailyResetCount"] = 0 };
                            }
                            next["status"] = Math.Max((int)next["status"], 0);
                        }
                        changes["chapters"] = new JArray(chapter.DeepClone());
                        return changes;
                    }
                }
            }
            return null;
        }

        // The award of a site (the award rows of its reward code): its currencies go to the player's money, its cards to
        // his heroes. Answers the changes.
        private JObject SiteAward(int siteId)
        {
            var acquisitions = new JArray();
            var cards = new JObject();
            foreach (Dictionary<string, object> row in ConfigRows("SELECT a.target_type, a.target_id, a.amount FROM site s JOIN award a ON a.code = s.reward WHERE s.id = ?", siteId))
            {
                if ((long)row["target_type"] == ECO_MERCENARY)
                {
                    cards[row["target_id"].ToString()] = (long)row["amount"];
                }
                else
                {
                    acquisitions.Add(EcoAcquisition((int)(long)row["target_type"], (int)(long)row["target_id"], (long)row["amount"]));
                }
            }
            JObject mercenaries = EcoAddCards(cards, acquisitions);
            JObject changes = Grant(acquisitions);
            changes["mercenaries"] = mercenaries;
            return changes;
        }
    }
}
