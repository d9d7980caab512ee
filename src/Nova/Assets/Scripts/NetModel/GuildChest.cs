/// <summary>
/// Guild chest tier config; chest is looked up from chestCode through DataHelper on each read.
/// </summary>
public class GuildChest : CModel
{
	public GuildChest()
	{
	}

	public int chestLevel { get; set; }

	public string chestCode { get; set; }

	public int requirement { get; set; }

	public Chest chest {
		get {
			return DataHelper.GetChest (chestCode);
		}
	}
}
