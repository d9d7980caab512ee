/// <summary>
/// Defeat tip record: category, order number, text and resource code.
/// </summary>
public class DefeatedTip : CModel
{
	public DefeatedTip ()
	{
	}

	public string category {
		get; set;
	}

	public int sn {
		get; set;
	}

	public string text {
		get; set;
	}

	public string resourceCode {
		get; set;
	}
}
