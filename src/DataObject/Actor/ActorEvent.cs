/// <summary>
/// Pairs an actor's progress with the event it refers to.
/// </summary>
public class ActorEvent : Model
{
	public int progress { get; set; }
	public EventVO @event { get; set; }//当前活跃的事件
}
