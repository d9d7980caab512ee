/// <summary>
/// Holds month pass times (activation, expiry and next claim) and the auto-renew flag.
/// </summary>
public class ActorMonthPassVO
{
    public long activeTime { get; set; }

    public long expireTime { get; set; }

    public long nextClaimTime { get; set; }

    public bool autoRenew { get; set; }
}
