/// <summary>
/// 无限战争奖励更改
/// </summary>
public class EndlessAwardChange
{
	public EndlessAwardChange ()
	{
	}

    public int siteId;

	/// <summary>
	/// 当前场次击杀魔王数目
	/// </summary>
	/// <value>The die boss number.</value>
	public int dieBossNum;

	public Site site {
		get {
			return DataHelper.GetSite (siteId);
		}
	}

	/// <summary>
	/// Builds a change from plain values; site is then resolved from siteId on every read.
	/// </summary>
	public static EndlessAwardChange Transform (int siteId, int dieBossNum)
	{
		EndlessAwardChange change = new EndlessAwardChange ();
		change.siteId = siteId;
		change.dieBossNum = dieBossNum;
		return change;
	}
}
