public class ShopMoney : ShopItem
{
    /// <summary>
    /// Between 1 and 8
    /// </summary>
    public int slot { get; set; }

    /// <summary>
    /// The name of the money pack.
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// The description of the pack.
    /// </summary>
    public string description { get; set; }
    /// <summary>
    /// Resource code value
    /// Maybe this should named as `iconCode`
    /// </summary>
    public string resourceCode { get; set; }
    public Money reward { get; set; }

    /// <summary>
    /// reward is parsed into Money the same way as price. price itself still reaches ShopItem
    /// through the base call.
    /// </summary>
    public override void SetValueForKey(string key, object val)
    {
        switch (key)
        {
            case "reward":
                reward = FieldTransform.MoneyTransform(val.ToString());
                break;
            default:
                base.SetValueForKey(key, val);
                break;
        }
    }

    /// <summary>
    /// Looked up from resourceCode on every access.
    /// </summary>
    public Resource resource
    {
        get { return DataHelper.GetResource(resourceCode); }
    }
}
