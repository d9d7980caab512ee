/// <summary>
/// Entrust task reward row: code, order, rarity and amount.
/// </summary>
public class EntrustTaskRewardVO
{
	public EntrustTaskRewardVO ()
	{
	}

	public string code {
		get; set;
	}

	public int sn {
		get; set;
	}

	public int rarity {
		get; set;
	}

	public int amount {
		get; set;
	}
}
