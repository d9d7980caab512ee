/// <summary>
/// 特效音效 
/// </summary>
public class EffectAudio : CModel
{
	public EffectAudio ()
	{
	}

	/// <summary>
	/// 配置名字
	/// </summary>
	public string effectConfigName {
		get; set;
	}

	/// <summary>
	/// 序列id
	/// </summary>
	public int sn {
		// sn orders the sound steps that belong to one effectConfigName.
		get; set;
	}

	/// <summary>
	/// 播放的音效
	/// </summary>
	public string audioName {
		get; set;
	}

	/// <summary>
	/// 播放起始时间 
	/// </summary>
	public float startTime {
		get; set;
	}

	/// <summary>
	/// 播放截止时间 0表示根据原始音频结尾
	/// </summary>
	public int cutOff {
		get; set;
	}

	/// <summary>
	/// 循环播放次数
	/// </summary>
	public int loop {
		get; set;
	}
}
