/// <summary>
/// Holds the endless war status copied from the actor's endless dashboard.
/// </summary>
public class EndlessWarVO
{
	public EndlessWarVO ()
	{
	}

	public int status { get; set; }

	public static EndlessWarVO Initialize (ActorEndlessDashboard dashboard)
	{
		var self = new EndlessWarVO();
		self.status = dashboard.status;
		return self;
	}
}
