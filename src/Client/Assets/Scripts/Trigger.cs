/*
 * Routes named game events to commands. Init builds a table from trigger name to contexts, taken
 * from game-function, achievement and leaderboard data. It then registers one NotificationCenter
 * observer per distinct name. Fire posts a notification, and the handler runs every context stored
 * under that name through CommandFactory, passing its condition, the notice body and its data.
 * Init must run before events fire, or no observer exists to route them.
 */
using System.Collections.Generic;

/// <summary>
/// 各游戏事件触发点，对象负责预告知对应的监听方
/// </summary>
public static class Trigger
{
    /// <summary>
    /// 主角升级
    /// </summary>
    public const string ACTOR_LEVEL_UP = "ACTOR_LEVEL_UP";

    /// <summary>
    /// 佣兵升级
    /// </summary>
    public const string MERCENARY_LEVEL_UP = "MERCENARY_LEVEL_UP";

    /// <summary>
    /// 战斗关卡通关
    /// </summary>
    public const string COMBAT_SITE_COMPLETE = "COMBAT_SITE_COMPLETE";

    /// <summary>
    /// 战斗章节通关， 之前其实应该叫 COMBAT_REGION_COMPLETE 但是大家已经叫习惯了
    /// </summary>
    public const string COMBAT_CHAPTER_COMPLETE = "COMBAT_CHAPTER_COMPLETE";

    /// <summary>
    /// 签到
    /// </summary>
    public const string CHECK_IN = "CHECK_IN";

    /// <summary>
    /// 乱斗赛胜利
    /// </summary>
    public const string LADDER_COMBAT_WIN = "LADDER_COMBAT_WIN";

    /// <summary>
    /// 结算乱斗赛段位积分
    /// </summary>
    public const string EVALUATE_LADDER_SCORE = "EVALUATE_LADDER_SCORE";

    /// <summary>
    /// Filled only by Init. Each list keeps insertion order: game functions first, then
    /// achievements, then leaderboards.
    /// </summary>
    private static Dictionary<string, List<Context>> _contexts;

    public static void Init()
    {
        // Init starts from a fresh table, dropping any contexts from an earlier call.
        _contexts = new Dictionary<string, List<Context>>();

        Dictionary<string, GameFunction> functions = DataHelper.GetGameFunctions();
        foreach (KeyValuePair<string, GameFunction> pair in functions)
        {
            Context context = new Context();

            context.trigger = pair.Value.unlockDialogTrigger;
            context.condition = pair.Value.check;
            context.command = "GameFunctionCommand";
            context.data = pair.Value;

            // Several entries can share one trigger name; they are appended to the same list
            // rather than replacing each other.
            if (!_contexts.ContainsKey(pair.Value.unlockDialogTrigger))
            {
                _contexts[pair.Value.unlockDialogTrigger] = new List<Context>();
            }
            _contexts[pair.Value.unlockDialogTrigger].Add(context);
        }

        {
            List<Achievement> achievements = DataHelper.GetAchievements();
            foreach (Achievement achievement in achievements)
            {
                Context context = new Context();

                context.trigger = achievement.trigger;
                context.condition = achievement.check;
                context.command = "AchievementCommand";
                context.data = achievement;

                if (!_contexts.ContainsKey(achievement.trigger))
                {
                    _contexts[achievement.trigger] = new List<Context>();
                }
                _contexts[achievement.trigger].Add(context);
            }
        }

        {

            List<Leaderboard> leaderboards = DataHelper.GetLeaderboards();
            foreach (Leaderboard leaderboard in leaderboards)
            {
                Context context = new Context();

                context.trigger = leaderboard.trigger;
                context.condition = "always_true";
                // Leaderboard data supplies no check, so its contexts always use the "always_true"
                // condition name.
                context.command = "LeaderboardCommand";
                context.data = leaderboard;

                if (!_contexts.ContainsKey(leaderboard.trigger))
                {
                    _contexts[leaderboard.trigger] = new List<Context>();
                }
                _contexts[leaderboard.trigger].Add(context);
            }
        }

        // Observers are added only after all three sources are merged, so each distinct trigger
        // name gets a single observer.
        _contexts.Keys.Each((string name) =>
        {
            NotificationCenter.GetInstance().AddObserver(name, TriggerHandler);
        });
    }

    private static void TriggerHandler(Notice notice)
    {
        Log.Debug("TriggerHandler:", notice.Name);

        List<Context> contexts = _contexts.SafeGet(notice.Name);
        if (!contexts.IsEmpty())
        {
            foreach (Context context in contexts)
            {
                // Every context under the fired name is executed in list order. Each receives the
                // same notice body alongside its own condition and data.
                CommandFactory.Execute(context.command, context.condition, notice.Body, context.data);
            }
        }
    }

    /// <summary>
    /// Only names registered during Init reach TriggerHandler; other names are passed to
    /// NotificationCenter but find no contexts here.
    /// </summary>
    public static void Fire(string name, object data = null)
    {
        NotificationCenter.GetInstance().Notify(name, data);
    }

    /// <summary>
    /// Holds one binding of a trigger to a command name, a condition name and the source data
    /// object.
    /// </summary>
    class Context
    {
        public string trigger { get; set; }
        public string condition { get; set; }
        public string command { get; set; }
        public object data { get; set; }
    }

}
