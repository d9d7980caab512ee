/// <summary>
/// 委托任务vo
/// </summary>
public class EntrustTaskVO
{
	public EntrustTaskVO ()
	{
	}

	public int actorLevel {
		get; set;
	}

	public int sn {
		get; set;
	}

	public int star {
		get; set;
	}

	public int duration {
		get; set;
	}

	public int nameSn {
		get; set;
	}

	/// <summary>
	/// Requirement, money and reward are nested objects set directly, not resolved from codes
	/// through DataHelper on read.
	/// </summary>
	public EntrustTaskRequirementVO requirement {
		get; set;
	}

	public EntrustTaskMoneyVO money {
		get; set;
	}

	public EntrustTaskRewardVO reward {
		get; set;
	}
}
