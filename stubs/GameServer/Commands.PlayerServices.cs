// Stand-in for the game's servers: the player services (tasks and gift codes, mail, leaderboards, profile).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal partial class Commands
    {
        // The refusals of the player services (the gift-code codes are those GiftCodeView tells apart).
        public const int NO_SUCH_TASK = 6001;
        public const int TASK_NOT_COMPLETED = 6002;
        public const int NO_TASK_REPLACE_LEFT = 6003;
        public const int CHEST_NOT_READY = 6004;
        public const int NO_SUCH_MAIL = 6005;
        public const int NO_ATTACHMENT = 6006;
        public const int BAD_NAME = 6007;
        public const int NOT_ENOUGH_MONEY = 6008;
        public const int TITLE_LOCKED = 6009;
        public const int BAD_COUNTRY = 6010;
        public const int FACE_LOCKED = 6011;
        public const int GIFT_CODE_INVALID = 6117;
        public const int GIFT_CODE_USED = 6118;

        // Task and mail states, as ActorTask.status / ActorMail.status / ActorMail.attachmentStatus hold them.
        private const int TASK_ACCEPT = 1;
        private const int TASK_COMPLETED = 2;
        private const int TASK_AWARDED = 3;
        private const int TASK_TYPE_RANDOM_DAILY = 4;
        private const int MAIL_READ = 1;
        private const int MAIL_ATTACHMENT_HAS = 1;
        private const int MAIL_ATTACHMENT_RECEIVED = 2;

        // Currency ids: the crystals a paid name change costs.
        private const int CURRENCY_CRYSTAL = 92;
        private const int CHANGE_NAME_COST = 100;

        // The client actions reported (cmd=clientAction), the last one last.
        public readonly List<string> ClientActions = new List<string>();

        private JObject TaskDashboard
        {
            get { return (JObject)_state.Dashboards["taskDashboard"]; }
        }

        private JArray Mails
        {
            get { return (JArray)_state.Dashboards["mails"]; }
        }

        // ---- tasks and gift codes ----

        // cmd=actorTasks: Result<ActorTaskDashboard>.
        [GameCommand("actorTasks")]
        private JToken ActorTasks(NameValueCollection f)
        {
            return Result(TaskDashboard.DeepClone());
        }

        // cmd=pickTaskAward (taskId): a completed task's awards are granted and the task is marked awarded; its
        // credit goes to the daily credit chest. Answers Result<string> with the changes.
        [GameCommand("pickTaskAward")]
        private JToken PickTaskAward(NameValueCollection f)
        {
            JObject task = FindTask(f["taskId"]);
            if ((int)task["status"] != TASK_COMPLETED)
            {
                throw new ServerError(TASK_NOT_COMPLETED, "task " + f["taskId"] + " is not completed");
            }
            task["status"] = TASK_AWARDED;
            JObject record = (JObject)TaskDashboard["dailyTaskRecord"];
            record["credit"] = (int)record["credit"] + (int)(task["credit"] ?? 0);
            JArray awards = new JArray(((JObject)task["task"]["awards"]["awards"]).Properties().Select(p => p.Value.DeepClone()));
            return new JObject
            {
                ["result"] = task["task"]["id"].ToString(),
                ["changes"] = Grant(awards),
            };
        }

        // cmd=replaceDailyTask (taskId): a daily task not yet completed is swapped for the next of the pool, while
        // replacements are left today. Answers Result<ActorTaskDashboard>.
        [GameCommand("replaceDailyTask")]
        private JToken ReplaceDailyTask(NameValueCollection f)
        {
            JObject task = FindTask(f["taskId"]);
            JObject daily = (JObject)TaskDashboard["tasks"][TASK_TYPE_RANDOM_DAILY.ToString()];
            JArray pool = (JArray)_state.Dashboards["dailyTaskPool"];
            if (daily == null || task.Parent.Parent != daily || (int)task["status"] != TASK_ACCEPT)
            {
                throw new ServerError(NO_SUCH_TASK, "task " + f["taskId"] + " is not a daily task in progress");
            }
            if ((int)TaskDashboard["dailyTaskReplaceCount"] >= (int)_state.Dashboards["dailyTaskReplaceLimit"] || pool.Count == 0)
            {
                throw new ServerError(NO_TASK_REPLACE_LEFT, "no replacement left today");
            }
            JObject next = (JObject)pool[0];
            pool.RemoveAt(0);
            pool.Add(task.DeepClone());
            next["status"] = TASK_ACCEPT;
            next["acceptTime"] = Now();
            ((JProperty)task.Parent).Remove();
            daily[next["task"]["id"].ToString()] = next;
            TaskDashboard["dailyTaskReplaceCount"] = (int)TaskDashboard["dailyTaskReplaceCount"] + 1;
            return Result(TaskDashboard.DeepClone());
        }

        // cmd=openDailyCreditChest: the daily credit chest opens when its credit is reached; the credit starts again.
        // Answers Result<OpenDailyTaskCreditChestResult> (the record and the chest with its granted cards).
        [GameCommand("openDailyCreditChest")]
        private JToken OpenDailyCreditChest(NameValueCollection f)
        {
            JObject record = (JObject)TaskDashboard["dailyTaskRecord"];
            if ((int)record["credit"] < (int)record["creditRequirement"])
            {
                throw new ServerError(CHEST_NOT_READY, "the daily chest needs " + record["creditRequirement"] + " credit");
            }
            record["credit"] = (int)record["credit"] - (int)record["creditRequirement"];
            JArray awards = (JArray)_state.Dashboards["dailyCreditChestAwards"];
            JObject changes = Grant(awards);
            var moneys = new JObject();
            foreach (JToken a in awards.Where(a => (int)a["targetType"] == 4))
            {
                moneys[a["targetId"].ToString()] = a["amount"];
            }
            return new JObject
            {
                ["result"] = new JObject
                {
                    ["dailyRecord"] = record.DeepClone(),
                    ["chest"] = new JObject
                    {
                        ["chestCode"] = record["chestCode"],
                        ["moneys"] = moneys,
                        ["mercenaries"] = new JObject(),
                    },
                },
                ["changes"] = changes,
            };
        }

        // cmd=claimCheckCode (code): a known gift code, once per player, grants its awards. Answers Result<ActorChanges>
        // with the changes.
        [GameCommand("claimCheckCode")]
        private JToken ClaimCheckCode(NameValueCollection f)
        {
            string code = (f["code"] ?? string.Empty).Trim().ToUpperInvariant();
            JObject codes = (JObject)_state.Dashboards["giftCodes"];
            JArray claimed = (JArray)_state.Dashboards["claimedGiftCodes"];
            if (code.Length == 0 || codes[code] == null)
            {
                throw new ServerError(GIFT_CODE_INVALID, "no gift code " + f["code"]);
            }
            if (claimed.Any(c => (string)c == code))
            {
                throw new ServerError(GIFT_CODE_USED, "gift code " + code + " already claimed");
            }
            claimed.Add(code);
            JObject changes = Grant((JArray)codes[code]);
            return new JObject
            {
                ["result"] = changes.DeepClone(),
                ["changes"] = changes,
            };
        }

        // cmd=clientAction (action): records an action done outside the game (e.g. "email"). Answers Result<bool>.
        [GameCommand("clientAction")]
        private JToken ClientAction(NameValueCollection f)
        {
            if (string.IsNullOrEmpty(f["action"]))
            {
                throw new ServerError(NO_SUCH_TASK, "no action");
            }
            ClientActions.Add(f["action"]);
            return Result(true);
        }

        private JObject FindTask(string taskId)
        {
            foreach (JProperty type in ((JObject)TaskDashboard["tasks"]).Properties())
            {
                JToken task = type.Value[taskId ?? string.Empty];
                if (task is JObject found)
                {
                    return found;
                }
            }
            throw new ServerError(NO_SUCH_TASK, "no task " + taskId);
        }

        // ---- mail ----

        // cmd=mailBox: Result<List<ActorMail>>.
        [GameCommand("mailBox")]
        private JToken ServiceMailBox(NameValueCollection f)
        {
            return Result(Mails.DeepClone());
        }

        // cmd=openMail (mailId): the mail is read. Answers Result<ActorMail>.
        [GameCommand("openMail")]
        private JToken OpenMail(NameValueCollection f)
        {
            JObject mail = FindMail(f["mailId"]);
            mail["status"] = MAIL_READ;
            return Result(mail.DeepClone());
        }

        // cmd=openAllMail: every mail is read and its attachments collected. Answers Result<List<ActorMail>> (the
        // mails changed) with the changes.
        [GameCommand("openAllMail")]
        private JToken OpenAllMail(NameValueCollection f)
        {
            var opened = new JArray();
            var awards = new JArray();
            foreach (JObject mail in Mails)
            {
                bool changed = (int)mail["status"] != MAIL_READ;
                mail["status"] = MAIL_READ;
                if ((int)mail["attachmentStatus"] == MAIL_ATTACHMENT_HAS)
                {
                    mail["attachmentStatus"] = MAIL_ATTACHMENT_RECEIVED;
                    foreach (JToken a in mail["mail"]["attachments"])
                    {
                        awards.Add(a.DeepClone());
                    }
                    changed = true;
                }
                if (changed)
                {
                    opened.Add(mail.DeepClone());
                }
            }
            return new JObject { ["result"] = opened, ["changes"] = Grant(awards) };
        }

        // cmd=pickAttachment (mailId): the mail's attachments are collected. Answers Result<ActorMail> with the changes.
        [GameCommand("pickAttachment")]
        private JToken PickAttachment(NameValueCollection f)
        {
            JObject mail = FindMail(f["mailId"]);
            if ((int)mail["attachmentStatus"] != MAIL_ATTACHMENT_HAS)
            {
                throw new ServerError(NO_ATTACHMENT, "mail " + f["mailId"] + " has nothing to collect");
            }
            mail["attachmentStatus"] = MAIL_ATTACHMENT_RECEIVED;
            mail["status"] = MAIL_READ;
            JObject changes = Grant((JArray)mail["mail"]["attachments"]);
            return new JObject { ["result"] = mail.DeepClone(), ["changes"] = changes };
        }

        // cmd=deleteMail (mailId): the mail goes, unless it still holds attachments. Answers Result<ActorMail>.
        [GameCommand("deleteMail")]
        private JToken DeleteMail(NameValueCollection f)
        {
            JObject mail = FindMail(f["mailId"]);
            if ((int)mail["attachmentStatus"] == MAIL_ATTACHMENT_HAS)
            {
                throw new ServerError(NO_ATTACHMENT, "mail " + f["mailId"] + " still holds attachments");
            }
            mail.Remove();
            return Result(mail);
        }

        // cmd=deleteAllMail: the read mails without attachments to collect go. Answers Result<List<ActorMail>> (the
        // mails left).
        [GameCommand("deleteAllMail")]
        private JToken DeleteAllMail(NameValueCollection f)
        {
            foreach (JObject mail in Mails.Cast<JObject>().ToList())
            {
                if ((int)mail["status"] == MAIL_READ && (int)mail["attachmentStatus"] != MAIL_ATTACHMENT_HAS)
                {
                    mail.Remove();
                }
            }
            return Result(Mails.DeepClone());
        }

        private JObject FindMail(string mailId)
        {
            JObject mail = Mails.Cast<JObject>().FirstOrDefault(m => m["id"].ToString() == mailId);
            if (mail == null)
            {
                throw new ServerError(NO_SUCH_MAIL, "no mail " + mailId);
            }
            return mail;
        }

        // ---- leaderboards ----

        // cmd=getPVPLadderGlobalRank (seasonId, actorId): LeadingBoardVO (not wrapped) of the season's ladder: the
        // seeded rivals and the players, by score.
        [GameCommand("getPVPLadderGlobalRank")]
        private JToken GetPVPLadderGlobalRank(NameValueCollection f)
        {
            return LadderBoard(null);
        }

        // cmd=getPVPLadderCountryRank (seasonId, actorId, countryCode): the same board, of the players of one country.
        [GameCommand("getPVPLadderCountryRank")]
        private JToken GetPVPLadderCountryRank(NameValueCollection f)
        {
            return LadderBoard(f["countryCode"] ?? string.Empty);
        }

        private JObject LadderBoard(string country)
        {
            var entries = new List<JObject>();
            foreach (JObject rival in (JArray)_state.Dashboards["ladderRivals"])
            {
                if (country == null || (string)rival["actor"]["country"] == country)
                {
                    entries.Add((JObject)rival.DeepClone());
                }
            }
            return RankedBoard(new JObject { ["grade"] = 0, ["status"] = 1 }, entries, country);
        }

        // The board with the entries and the players of this server (of the country, when one is named), each with its
        // ladder's score, ranked by score; myRank is the entry of the player who asks.
        private JObject RankedBoard(JObject board, List<JObject> entries, string country)
        {
            JObject me = null;
            foreach (PlayerState player in _players)
            {
                if (country == null || (string)player.Actor["country"] == country)
                {
                    JObject entry = BoardEntry(player, 0, (double)player.Initial["pvpDashboard"]["score"]);
                    entries.Add(entry);
                    me = player == _state ? entry : me;
                }
            }
            entries.Sort((a, b) => ((double)b["score"]).CompareTo((double)a["score"]));
            for (int i = 0; i < entries.Count; i++)
            {
                entries[i]["rank"] = i + 1;
            }
            board["topList"] = new JArray(entries);
            board["myRank"] = me == null ? null : me.DeepClone();
            return board;
        }

        // cmd=getGuildRank (seasonId, actorId): ClanLeadingBoardVO (not wrapped) of the seeded guilds, by score; the
        // player's guild is its own rank when the player is in one.
        [GameCommand("getGuildRank")]
        private JToken GetGuildRank(NameValueCollection f)
        {
            var entries = ((JArray)_state.Dashboards["guildRanking"]).Select(g => (JObject)g.DeepClone()).ToList();
            entries.Sort((a, b) => ((double)b["score"]).CompareTo((double)a["score"]));
            JToken myGuild = _state.Actor["guild"];
            JObject mine = null;
            for (int i = 0; i < entries.Count; i++)
            {
                entries[i]["rank"] = i + 1;
                if (myGuild != null && myGuild.Type == JTokenType.Object && entries[i]["guild"]["id"].ToString() == myGuild["id"].ToString())
                {
                    mine = entries[i];
                }
            }
            return new JObject
            {
                ["topList"] = new JArray(entries),
                ["myRank"] = mine == null ? null : mine.DeepClone(),
            };
        }

        // ---- profile ----

        // cmd=actorFaces: Result<ActorFaceTitleList> (the faces unlocked, and the locked ones with how to get them).
        [GameCommand("actorFaces")]
        private JToken ActorFaces(NameValueCollection f)
        {
            return Result(_state.Dashboards["actorFaces"].DeepClone());
        }

        // cmd=actorTitles: Result<ActorFaceTitleList> (the titles unlocked, and the locked ones).
        [GameCommand("actorTitles")]
        private JToken ActorTitles(NameValueCollection f)
        {
            return Result(_state.Dashboards["actorTitles"].DeepClone());
        }

        // cmd=changeName (name): a name of 4 to 14 characters; free once, then it costs crystals. Answers Result<bool>
        // with the changed name (attribute 8) and money.
        [GameCommand("changeName")]
        private JToken ChangeName(NameValueCollection f)
        {
            string name = (f["name"] ?? string.Empty).Trim();
            if (name.Length < 4 || name.Length > 14)
            {
                throw new ServerError(BAD_NAME, "a name has 4 to 14 characters");
            }
            JObject changes = new JObject();
            if (!(bool)_state.Actor["freeNameChange"])
            {
                changes = Spend(CURRENCY_CRYSTAL, CHANGE_NAME_COST);
            }
            _state.Actor["name"] = name;
            _state.Actor["noname"] = false;
            _state.Actor["freeNameChange"] = false;
            changes["attributes"] = new JObject { ["0"] = new JObject { ["8"] = name } };
            return new JObject { ["result"] = true, ["changes"] = changes };
        }

        // cmd=changeTitle (titleId): an unlocked title becomes the player's. Answers Result<bool> with attribute 7.
        [GameCommand("changeTitle")]
        private JToken ChangeTitle(NameValueCollection f)
        {
            return ChangeToUnlocked("title", f["titleId"], "actorTitles", 7, TITLE_LOCKED);
        }

        // cmd=changeFace (faceId): an unlocked face becomes the player's. Answers Result<bool> with attribute 6.
        [GameCommand("changeFace")]
        private JToken ChangeFace(NameValueCollection f)
        {
            return ChangeToUnlocked("face", f["faceId"], "actorFaces", 6, FACE_LOCKED);
        }

        // The actor's face or title (key) becomes the one asked when the dashboard's list has it unlocked.
        private JToken ChangeToUnlocked(string key, string asked, string list, int attribute, int lockedCode)
        {
            int id;
            JArray unlocked = (JArray)_state.Dashboards[list]["unlocked"];
            if (!int.TryParse(asked, out id) || !unlocked.Any(t => (int)t == id))
            {
                throw new ServerError(lockedCode, key + " " + asked + " is locked");
            }
            _state.Actor[key] = id;
            return ChangedAttribute(attribute, id);
        }

        // cmd=changeCountry (country): a two-letter country code becomes the player's. Answers Result<bool> with
        // attribute 10.
        [GameCommand("changeCountry")]
        private JToken ChangeCountry(NameValueCollection f)
        {
            string country = (f["country"] ?? string.Empty).Trim().ToUpperInvariant();
            if (country.Length != 2)
            {
                throw new ServerError(BAD_COUNTRY, "no country " + f["country"]);
            }
            _state.Actor["country"] = country;
            return ChangedAttribute(10, country);
        }

        private static JObject ChangedAttribute(int attribute, JToken value)
        {
            return new JObject
            {
                ["result"] = true,
                ["changes"] = new JObject { ["attributes"] = new JObject { ["0"] = new JObject { [attribute.ToString()] = value } } },
            };
        }

        // ---- money ----

        // Grants the acquisitions (currencies, targetType 4, go to the player's money): the changes with them and the
        // new amounts.
        private JObject Grant(JArray acquisitions)
        {
            var money = new JObject();
            foreach (JToken a in acquisitions)
            {
                if ((int)a["targetType"] == 4)
                {
                    string id = a["targetId"].ToString();
                    long amount = (long)(_state.Actor["money"][id] ?? 0) + (long)a["amount"];
                    _state.Actor["money"][id] = amount;
                    money[id] = amount;
                }
            }
            return new JObject { ["acquisitions"] = acquisitions.DeepClone(), ["money"] = money };
        }

        // Spends an amount of a currency (refused when the player has less): the changes with the new amount.
        private JObject Spend(int currency, long amount)
        {
            string id = currency.ToString();
            long have = (long)(_state.Actor["money"][id] ?? 0);
            if (have < amount)
            {
                throw new ServerError(NOT_ENOUGH_MONEY, "not enough of currency " + id);
            }
            _state.Actor["money"][id] = have - amount;
            return new JObject { ["money"] = new JObject { [id] = have - amount } };
        }
    }
}
