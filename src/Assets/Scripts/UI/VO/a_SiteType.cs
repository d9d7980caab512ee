/// <summary>
/// Site.type of the config database (1 a normal site, 2 an elite site with its boss).
/// </summary>
public enum a_SiteType
{
    Boss = 2
}
