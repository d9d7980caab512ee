/// <summary>
/// Donation settings: a donation limit and an amount per request.
/// </summary>
public class GuildDonationConfig
{
	public GuildDonationConfig()
	{
	}

	public int donationLimit { get; set; }

	public int requestAmount { get; set; }
}
