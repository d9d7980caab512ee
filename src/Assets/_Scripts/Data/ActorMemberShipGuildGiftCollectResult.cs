/// <summary>
/// Holds the result of collecting a membership guild gift: the points gained and the gift.
/// </summary>
public class ActorMembershiGuildGiftCollectResult
{
	public int points { get; set; }

    public ActorMembershipGuildGift gift { get; set; }
}
