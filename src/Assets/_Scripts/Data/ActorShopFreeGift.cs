/*
 * Holds a free shop gift. Its award is the first award for rewardCode, or null without a code.
 */
using System.Linq;


public class ActorShopFreeGift
{
	public string rewardCode { get; set; }

	public long availableTime { get ; set; }

	public Award award {
		get {
			return this.rewardCode == null ? null : Utils.First (DataHelper.GetAwards(this.rewardCode));
		}
	}
}
