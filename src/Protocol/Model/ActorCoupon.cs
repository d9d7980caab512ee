/// <summary>
/// Coupon credit and claimed coupon values, with an expiry timestamp.
/// </summary>
public class ActorCoupon
{
    public int credit{ get; set; }
    public int claimedCoupon{ get; set; }
    public long expireTime { get; set; }
}
