/// <summary>
/// Describes a downloadable resource pack: channel, language, URI, size, version and a restart
/// flag.
/// </summary>
public class ResourcePackage
{
    public string pack { get; set; }
    public string channel { get; set; }
    public string language { get; set; }
    public string uri { get; set; }
    public long fileSize { get; set; }
    public string version { get; set; }
    public bool restart { get; set; }
}
