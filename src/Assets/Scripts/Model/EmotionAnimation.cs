/// <summary>
/// 表情动画
/// </summary>
public class EmotionAnimation : CModel
{
	public EmotionAnimation ()
	{
	}

	/// <summary>
	/// 和叙事代码对应
	/// </summary>
	public string code {
		get; set;
	}

	/// <summary>
	/// 系列id
	/// </summary>
	public int serialId {
		get; set;
	}

	/// <summary>
	/// 资源代码
	/// </summary>
	public string resourceCode {
		get; set;
	}

	/// <summary>
	/// 音效
	/// </summary>
	public string sound {
		get; set;
	}

	public Resource resource {
		get {
			// Resolved from resourceCode on every read. sound is a plain name and is not looked up
			// here.
			return DataHelper.GetResource (resourceCode);
		}
	}
}
