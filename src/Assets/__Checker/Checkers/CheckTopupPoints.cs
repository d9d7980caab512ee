/// <summary>
/// Compares the actor's topupPoints with args[1] using args[0]; with no actor loaded, the amount
/// counts as 0.
/// </summary>
class CheckTopupPoints : Checker
{
    public static string name = "check_topup_points";

    public override bool Check(string[] args, object data)
    {
        var CompareSymbol = args[0];
        var topupPoints = Utils.CheckInt(args[1]);
        var accumulatedAmount = GameData.actor == null ? 0 : GameData.actor.topupPoints;
        return Compare(accumulatedAmount, topupPoints, CompareSymbol);
    }
}
