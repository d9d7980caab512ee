/// <summary>
/// 模块名
/// </summary>
public static class ModuleName
{
    public const string ARENA_MODULE = ModuleConstants.ArenaModule;
    public const string COMBAT_MODULE = ModuleConstants.CombatModule;
    public const string OPEN_CHEST_MODULE = ModuleConstants.OpenChestModule;
}
