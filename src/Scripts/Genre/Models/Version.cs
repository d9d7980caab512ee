/// <summary>
/// Version information for a channel: current and minimum versions and a download link.
/// </summary>
[JsonFx.Json.JsonOptIn]
public class Version
{
	public Version() {}
	public string currentVersion { get; set; }
	public string minVersion { get; set; }
	public string channel { get; set; }
	public string downloadUrl { get; set; }
}
