
/// <summary>
/// Social entry whose gameCenterCode holds per-channel ids; GetSocialFunctionId picks the id for
/// the current channel and caches it.
/// </summary>
[JsonFx.Json.JsonOptIn]
public class SocialData : CModel
{
	private string _socialFunctionId = string.Empty;

	public SocialData() {}
	public int id { get; set; }
	public string name { get; set; }

	[SQLite4Unity3d.Column("game_center_code")]
	public string gameCenterCode { get; set; }

	public string trigger { get; set; }

	public virtual string GetSocialFunctionId()
	{
		// Only a non-empty result is cached, so when no entry matches, the search runs again on
		// every call.
		if (!string.IsNullOrEmpty(_socialFunctionId)) {
			return _socialFunctionId;
		}

		string[] pairs;
		string[] pair;
		// The code is treated as ';'-separated entries of '|'-separated parts. For example,
		// "a|x;b|y" with a channel code of "b" gives "y".
		pairs = FieldTransform.StringArrayTransform(gameCenterCode, ';');
		for (int i = 0; i < pairs.Length; i++) {
			pair = FieldTransform.StringArrayTransform(pairs[i], '|');
			if (pair.Length >= 2 && pair.First<string>() == GameConfig.Channel.gameCenterCode) {
				_socialFunctionId = pair[1];
				break;
			}
		}
		return _socialFunctionId;
	}
}
