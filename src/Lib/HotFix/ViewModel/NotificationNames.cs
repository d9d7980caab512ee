/// <summary>
/// Notification names of the arena; each is the string its models send (ActorArenaDashboard, Actor).
/// </summary>
public static class NotificationNames
{
    public const string arena_dashboard_changed = "arena_dashboard_changed";
    public const string arena_defense_form_changed = "arena_defense_form_changed";
    public const string arena_combat_report_closed = "arena_combat_report_closed";
    public const string ARENA_COMBAT_CLOSED = "ARENA_COMBAT_CLOSED";
    public const string ARENA_TICKET_CHANGED = "ARENA_TICKET_CHANGED";
}
