/// <summary>
/// 表情
/// </summary>
public class Emotion : CModel
{
	public Emotion ()
	{
	}

	public string code {
		get; set;
	}

	public int serialId {
		get; set;
	}

	public string resourceCode {
		get; set;
	}

	public string text {
		get; set;
	}

	/// <summary>
	/// The phrase is looked up by code alone, while the animation below needs both serialId and
	/// code; both resolve on every read.
	/// </summary>
	public EmotionPhrase EmotionPhrase {
		get {
			return DataHelper.GetEmotionPhrase (code);
		}
	}

	public EmotionAnimation EmotionAnimation {
		get {
			return DataHelper.GetEmotionAnimation (serialId, code);
		}
	}
}
