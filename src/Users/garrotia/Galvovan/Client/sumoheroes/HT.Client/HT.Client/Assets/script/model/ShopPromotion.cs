using System.Collections.Generic;

/// <summary>
/// Not a CModel, so no SetValueForKey conversions apply. price stays a raw string read together
/// with priceType.
/// </summary>
public class ShopPromotion
{
    /// <summary>
    /// Id should be the product code for IAP
    /// </summary>
    public int id { get; set; }
    public int sn { get; set; }
    public string type { get; set; }
    public string name { get; set; }
    public long endTime { get; set; }

    /// <summary>
    /// Award是一次性獎勵；Chest是要開啟的寶箱；items是公會捐款項
    /// </summary>
    public string rewardType { get; set; }
    public string rewardCode { get; set; }
    public string priceType { get; set; }
    public string price { get; set; }

    public Chest chest { get;  set; }

    /// <summary>
    /// awards are keyed by string rather than by int.
    /// </summary>
    public Dictionary<string, Acquisition> awards { get; set; }

    public string description { get; set; }

    public string misc { get; set; }

    /// <summary>
    /// -1: Unlimited, 0: Limited but cannot repeat
    /// </summary>
    public int repeatable { get; set; }
    public string category { get; set; }
    public bool alwaysVisiable { get; set; }

    public Resource resource { get; set; }

    /// <summary>
    /// Only membership sees this Promotion.
    /// </summary>
    public bool membershipExclusive { get; set; }
}
