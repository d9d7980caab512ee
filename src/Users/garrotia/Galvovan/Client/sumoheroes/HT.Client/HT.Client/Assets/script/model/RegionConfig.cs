/// <summary>
/// Config row linking a country code to a region code with a weight.
/// </summary>
public class RegionConfig : CModel
{
    public string countryCode { get; set; }
    public string regionCode { get; set; }
    public int weight { get; set; }
}
