/// <summary>
/// A config row tying an animation, by number and name, to an audio clip, with a start time and
/// integer cut-off and loop settings.
/// </summary>
public class ActorAudio : CModel {
	public string resourceCode { get; set; }
	//动作编号
	public int sn { get; set; }
	//动作名称
	public string animName { get; set; }
	//音频
	public string audioName { get; set; }
	// 播放时间
	public float startTime { get; set; }
	// 0-等动作播放完毕
	public int cutOff { get; set; }
	// 0-不循环
	public int loop { get; set; }
}
