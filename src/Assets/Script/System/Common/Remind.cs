/// <summary>
/// Base for red-dot reminders: Execute runs Check, posts RED_DOT_CHANGED to show or hide this
/// type's dot, then re-executes the parent with the same arguments, ignoring the parent's result.
/// </summary>
public abstract class Remind
{
	public string type {get;set;}
	public Remind parent {get;set;}
	public virtual bool Execute (object[] checkArgs = null, object[] remindArgs = null) {
		//检测，然后发出消息
		var ret = Check (checkArgs);
		var message = new RedDotNotificationMessage (type, ret ? RedDotAction.Remind : RedDotAction.Hide);
		message.Notify ("RED_DOT_CHANGED", message);

		if (parent != null) {
			parent.Execute (checkArgs, remindArgs);
		}
		return ret;
	}
	public abstract bool Check (object[] args = null);
}
