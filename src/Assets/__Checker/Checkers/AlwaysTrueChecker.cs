/// <summary>
/// Passes every check and ignores args and data, so it accepts null args.
/// </summary>
class AlwaysTrueChecker : Checker
{
    public static string name = "always_true";

    public override bool Check(string[] args, object data)
    {
        return true;
    }
}
