/// <summary>
/// Holds one check-in day as year, month and day, plus an integer status whose values are named by
/// the nested ActorCheckInStatus enum.
/// </summary>
public class ActorCheckIn : Model {
	public const string ACTOR_CHECKIN_UPDATED = "Actor_checkin_updated";
	public const string ACTOR_CHECKIN_LOAD = "Actor_checkin_load";
	public int year { get; set; } 
	public int month { get; set; } 
	public int day { get; set; } 
	public int status { get; set; } 
	public enum ActorCheckInStatus
	{
        NONE = 0,
        CHECKED = 1,
        DOUBLE_CHECKED = 2,
	}
}
