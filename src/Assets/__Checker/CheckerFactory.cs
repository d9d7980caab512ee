/*
 * Maps condition names to one shared checker instance each and evaluates condition strings against
 * them. The table is built on the first lookup. Check splits the condition with ';', uses the
 * first part as the checker name, and passes the rest as arguments to that checker together with
 * the optional data.
 */
using System;
using System.Collections.Generic;

public static class CheckerFactory
{
    /// <summary>
    /// Null until the first GetChecker call; after that, the same instance is reused for every
    /// check with that name.
    /// </summary>
    static Dictionary<string, Checker> _checkers;

    static void InitCheckers()
    {
        _checkers = new Dictionary<string, Checker>();

        // Keys come from each subclass's static name; Dictionary.Add throws if two checkers share
        // a name.
        _checkers.Add(AlwaysTrueChecker.name, new AlwaysTrueChecker());
        _checkers.Add(CheckActorLevel.name, new CheckActorLevel());
        _checkers.Add(CheckMercenaryLevel.name, new CheckMercenaryLevel());
        _checkers.Add(CheckPreviousSiteCompleted.name, new CheckPreviousSiteCompleted());
        _checkers.Add(CheckActorSiteStatus.name, new CheckActorSiteStatus());
        _checkers.Add(CheckActorChapterStatus.name, new CheckActorChapterStatus());
        _checkers.Add(CheckStoryStar.name, new CheckStoryStar());
        _checkers.Add(CheckPrizeCount.name, new CheckPrizeCount());
        _checkers.Add(CheckLadderWinStreak.name, new CheckLadderWinStreak());
        _checkers.Add(CheckAdvanceBase.name, new CheckAdvanceBase());
        _checkers.Add(CheckCrossTwelveAdvanceMonster.name, new CheckCrossTwelveAdvanceMonster());
        _checkers.Add(CheckCrossEndlessWarLevel.name, new CheckCrossEndlessWarLevel());
        _checkers.Add(CheckBestMercenaryLevel.name, new CheckBestMercenaryLevel());
        _checkers.Add(CheckTopupPoints.name, new CheckTopupPoints());
    }

    static Checker GetChecker(string name)
    {
        if (_checkers == null)
        {
            InitCheckers();
        }

        Checker checker;
        if (!_checkers.TryGetValue(name, out checker))
        {
            return null;
        }
        
        return checker;
    }

    public static bool Check(string conditionStr, object data=null)
    {
        var strs = FieldTransform.StringArrayTransform(conditionStr, ';');
        var checker = GetChecker(strs[0]);
        string[] args = null;
        // Example: "check_actor_level;>=;10" gives checker check_actor_level and args [">=","10"];
        // a bare name leaves args null.
        if (strs.Length > 1)
        {
            args = new string[strs.Length - 1];
            Array.Copy(strs, 1, args, 0, args.Length);
        }
        if (checker == null) 
        {
            Log.Warn("[WARNING] conditon not found!", strs[0]);
            return false;
        }
        return checker.Check(args, data);
    }
}
