/// <summary>
/// 委托任务需求vo
/// </summary>
public class EntrustTaskRequirementVO
{
	public EntrustTaskRequirementVO ()
	{
	}

	/// <summary>
	/// Plain values with no lookups; code and sn identify the requirement row.
	/// </summary>
	public string code {
		get; set;
	}

	public int sn {
		get; set;
	}

	public int tag {
		get; set;
	}

	public int mercenaryAmount {
		get; set;
	}

	public int totalLevel {
		get; set;
	}
}
