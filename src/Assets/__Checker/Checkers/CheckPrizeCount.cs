/// <summary>
/// Compares the actor's checkInRecord.value with args[1] using the comparison symbol in args[0].
/// </summary>
class CheckPrizeCount : Checker
{
    public static string name = "check_prize_count";

    public override bool Check(string[] args, object data)
    {
        int days = GameData.actor.checkInRecord.value;
        string CompareSymbol = args[0];
        int prizeCount = Utils.CheckInt(args[1]);
        return Compare(days, prizeCount, CompareSymbol);
    }
}
