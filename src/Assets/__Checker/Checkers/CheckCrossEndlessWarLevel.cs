/// <summary>
/// Compares the value passed as data with args[1], both read through Utils.CheckInt, using the
/// symbol in args[0].
/// </summary>
class CheckCrossEndlessWarLevel : Checker
{
    public static string name = "check_cross_endless_war_level";

    public override bool Check(string[] args, object data)
    {
        var CompareSymbol = args[0];
        var toCheckVal = Utils.CheckInt(args[1]);
        var serverValue = Utils.CheckInt(data);
        return Compare(serverValue, toCheckVal, CompareSymbol);
    }
}
