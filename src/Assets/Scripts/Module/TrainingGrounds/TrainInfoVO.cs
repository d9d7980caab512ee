using System.Collections.Generic;

/// <summary>
/// One training-ground quest as its view shows it: the site, its map, its awards and the actor's status there.
/// </summary>
public class TrainInfoVO
{
    public int siteId { get; set; }

    public SiteMap siteMap { get; set; }

    public List<Award> awards { get; set; }

    public int status { get; set; }
}
