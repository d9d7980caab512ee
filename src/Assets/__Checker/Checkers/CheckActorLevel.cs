/// <summary>
/// Compares the actor's level with args[1] using the comparison symbol in args[0].
/// </summary>
class CheckActorLevel : Checker
{
    public static string name = "check_actor_level";

    public override bool Check(string[] args, object data)
    {
        string CompareSymbol = args[0];
        int level = int.Parse(args[1]);
        return Compare(GameData.actor.level, level, CompareSymbol);
    }
}
