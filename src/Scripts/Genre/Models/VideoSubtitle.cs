/// <summary>
/// One subtitle cue: sequence number, start and end values, position and text.
/// </summary>
[JsonFx.Json.JsonOptIn]
public class VideoSubtitle : CModel
{
	public VideoSubtitle() {}
	public int sn { get; set; }
	public int start { get; set; }
	public int end { get; set; }
	public string position { get; set; }
	public string text { get; set; }
}
