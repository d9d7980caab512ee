/// <summary>
/// 捐赠配置
/// </summary>
public class DonationConfig : CModel
{
	/// <summary>
	/// 天梯赛阶级
	/// </summary>
	/// <value>The ladder grade.</value>
	public int ladderGrade {
		// One row per ladder grade and rarity. The membership fields are the monthly-card
		// counterparts of requestAmount and donationLimit.
		get; set;
	}

	/// <summary>
	/// 所包含的雇佣兵的稀有度
	/// </summary>
	/// <value>The rarity.</value>
	public int rarity {
		get; set;
	}

	/// <summary>
	/// 请求额度
	/// </summary>
	/// <value>The request amount.</value>
	public int requestAmount {
		get; set;
	}

	/// <summary>
	/// 捐赠上限
	/// </summary>
	/// <value>The donation limit.</value>
	public int donationLimit {
		get; set;
	}

	/// <summary>
	/// 月卡请求额度
	/// </summary>
	public int membershipRequestAmount {
		get; set;
	}

	/// <summary>
	/// 月卡捐赠上限
	/// </summary>
	public int membershipDonationLimit {
		get; set;
	}
}
