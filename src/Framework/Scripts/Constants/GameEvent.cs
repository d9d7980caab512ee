/// <summary>
/// Notification names that models send with Model.Notify and view models listen for;
/// each is the string the models and the other listeners spell.
/// </summary>
public static class GameEvent
{
    public const string SEG_DASHBOARD_CHANGED = "seg_dashboard_changed";
    public const string MINE_COMBAT_REPORT_CLOSED = "mine_combat_report_closed";
    public const string ACTOR_CHEST_OPENED = "actor_chest_opened";
    public const string ACTOR_CHECKIN_UPDATED = "Actor_checkin_updated";
    public const string ACTOR_CHECKIN_LOAD = "Actor_checkin_load";
    public const string ACTOR_MERCENARY_LEVEL_CHANGED = "ACTOR_MERCENARY_LEVEL_CHANGED";
    public const string FORMATION_CLICK_SAVE = "FORMATION_CLICK_SAVE";
    public const string MEMBERSHIP_CHANGED = "MEMBERSHIP_CHANGED";
}
