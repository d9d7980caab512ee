/// <summary>
/// 表情个性化短语
/// </summary>
public class EmotionPhrase : CModel
{
	public EmotionPhrase ()
	{
	}

	/// <summary>
	/// Emotion passes its own code to DataHelper.GetEmotionPhrase to fetch a phrase.
	/// </summary>
	public string code {
		get;set;
	}

	public string text {
		get; set;
	}
}
