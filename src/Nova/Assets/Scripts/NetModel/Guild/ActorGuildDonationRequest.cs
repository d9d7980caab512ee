/// <summary>
/// An actor's donation request for a mercenary, tracking the requested amount, the received amount
/// and the actor's own donated amount.
/// </summary>
public class ActorGuildDonationRequest
{
	public ActorGuildDonationRequest()
	{
	}

	public long actorId { get; set; }

	public int mercenaryId { get; set; }

	public int requestAmount { get; set; }

	public int receivedAmount { get; set; }

	public long requestTime { get; set; }

	public int myDonationAmount { get; set; }
}
