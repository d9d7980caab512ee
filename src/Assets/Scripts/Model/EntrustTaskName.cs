/// <summary>
/// 委托任务随机姓名
/// </summary>
public class EntrustTaskName : CModel
{
	public EntrustTaskName ()
	{
	}

	/// <summary>
	/// A plain record pairing a sequence number with a name.
	/// </summary>
	public int sn {
		get; set;
	}

	public string name {
		get; set;
	}
}
