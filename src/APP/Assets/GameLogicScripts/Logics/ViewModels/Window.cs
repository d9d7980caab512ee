/// <summary>
/// 模块中打开界面的事件名
/// </summary>
public static class Window
{
    public const string MINE_ARENA_PANEL_SHOW = ModuleConstants.MineArena_show;
    public const string MINE_ARENA_HISTORY_PANEL_SHOW = ModuleConstants.MineArena_history_show;
    public const string COMBAT_PANEL_SHOW = ModuleConstants.CombatModule_show;
    public const string OPEN_CHEST_SHOW = ModuleConstants.OpenChestModule_show;
}
