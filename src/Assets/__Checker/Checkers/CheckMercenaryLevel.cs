/// <summary>
/// Registered as specified_mercenary_level: compares the level of mercenary args[0] with args[2]
/// using args[1], and fails when the actor has no such mercenary.
/// </summary>
class CheckMercenaryLevel : Checker
{
    public static string name = "specified_mercenary_level";

    public override bool Check(string[] args, object data)
    {
        int mid = int.Parse(args[0]);
        string CompareSymbol = args[1];
        int level = int.Parse(args[2]);

        var ActorMercenary = GameData.actor.GetActorMercenary(mid);
        if (ActorMercenary != null)
        {
            return Compare(ActorMercenary.level, level, CompareSymbol);
        }

        return false;
    }
}
