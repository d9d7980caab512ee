/// <summary>
/// 签到
/// </summary>
public class CheckIn : CModel
{
	//日期
	public int day {
		get; set;
	}
	//排序
	public int sn {
		get; set;
	}
	//奖励
	public string awardCode {
		get; set;
	}
	//稀有度
	public int rare {
		get; set;
	}
	public Award award {
		get {
			// Only the first award produced by awardCode is exposed.
			return Utils.First (DataHelper.GetAwards (awardCode));
		}
	}
}
