/*
 * Sums the levels of the actor's five highest-level mercenaries, or of all of them if there are
 * fewer, and compares the sum with args[1].
 */
using System.Linq;

class CheckBestMercenaryLevel : Checker
{
    public static string name = "check_best_mercenary_level";

    public override bool Check(string[] args, object data)
    {
        string CompareSymbol = args[0];
        int level = int.Parse(args[1]);
        int totalLevel = 0;
        var mds = GameData.actor.mercenaries.Values.ToList();
        // Negating CompareTo sorts in descending order; for example, levels 9, 8, 7, 6, 5 and 4
        // give 35.
        mds.Sort((x, y) => -x.level.CompareTo(y.level));
        foreach (var item in mds.Take(5))
        {
            totalLevel += item.level;
        }
        return Checker.Compare(totalLevel, level, CompareSymbol);
    }
}
