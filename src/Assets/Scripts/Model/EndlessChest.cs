/// <summary>
/// 无限战争宝箱
/// </summary>
public class EndlessChest : CModel
{
	public EndlessChest ()
	{
	}

	public int chapterId {
		get; set;
	}

	public int bossSlain {
		get; set;
	}

	public string chestCode {
		get; set;
	}

	/// <summary>
	/// Resolves chestCode to a Chest through DataHelper on each read, with no caching.
	/// </summary>
	public Chest chest {
		get {
			return DataHelper.GetChest (chestCode);
		}
	}
}
