/// <summary>
/// Module event names (the same strings as ModuleConstants).
/// </summary>
public static class EventConst
{
    public const string PlayerInfoModule_change_name = "PlayerInfoModule_change_name";
}
