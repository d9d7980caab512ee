/// <summary>
/// Base shop entry with a price. During loading, the price key is converted from text into Money,
/// and every other key goes to the base loader.
/// </summary>
public class ShopItem : CModel
{
    /// <summary>
    /// Price of the item.
    /// </summary>
    public Money price { get; set; }



    public override void SetValueForKey(string key, object val)
    {
        switch (key)
        {
            case "price":
                price = FieldTransform.MoneyTransform(val.ToString());
                break;
            default:
                base.SetValueForKey(key, val);
                break;
        }
    }
}
