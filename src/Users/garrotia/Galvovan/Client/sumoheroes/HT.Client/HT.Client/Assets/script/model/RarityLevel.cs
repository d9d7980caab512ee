/// <summary>
/// Monster综合属性表 - 傭兵等級技能
/// </summary>
public class RarityLevel : CModel
{
    /// <summary>
    /// 稀有度
    /// </summary>
    public int rarity { get; set; }
    /// <summary>
    /// 等級
    /// </summary>
    public int level { get; set; }
    /// <summary>
    /// 材料消費
    /// </summary>
    public int consume { get; set; }
    /// <summary>
    /// 該等级的金币消耗
    /// </summary>
    public Money cost { get; set; }
    /// <summary>
    /// 升到下一級經驗
    /// </summary>
    public int exp { get; set; }
    /// <summary>
    /// 公会捐金币兑换比例
    /// </summary>
    public int guildPointExchangeRate { get; set; }

    /// <summary>
    /// cost arrives as text and is parsed into Money. A value that is not a string becomes null
    /// through "as" before MoneyTransform sees it. All other keys go to the base class.
    /// </summary>
    public override void SetValueForKey(string key, object val)
    {
        switch (key)
        {
            case "cost":
                cost = FieldTransform.MoneyTransform(val as string);
                break;
            default:
                base.SetValueForKey(key, val);
                break;
        }

    }
}
