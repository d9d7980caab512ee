/// <summary>
/// Compares GameUtil.GetLadderWinStreak() with args[1], read through Utils.CheckInt, using the
/// symbol in args[0].
/// </summary>
class CheckLadderWinStreak : Checker
{
    public static string name = "check_ladder_win_streak";

    public override bool Check(string[] args, object data)
    {
        string CompareSymbol = args[0];
        int count = Utils.CheckInt(args[1]);
        int serverValue = GameUtil.GetLadderWinStreak();
        return Compare(serverValue, count, CompareSymbol);
    }
}
