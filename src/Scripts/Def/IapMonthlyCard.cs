/// <summary>
/// 每月卡物品
/// </summary>
public class IapMonthlyCard : IapItem
{
/// <summary>
/// IapMonthlyCard的无参数构造函数。
/// </summary>
public IapMonthlyCard()
{
}

///<summary>每天的物品</summary>
public Money rewardPerDay { get; set; }
///<summary>持续日数</summary>
public int duration { get; set; }

/// <summary>
/// 通过设置键值设置对象属性
/// </summary>
/// <param name="key">键值</param>
/// <param name="val">值</param>
public override void SetValueForKey(string key, object val)
{
switch (key)
{
// Only rewardPerDay needs parsing into Money. Every other key, including duration, goes to the
// base handling.
case "rewardPerDay":
rewardPerDay = FieldTransform.MoneyTransform(val.ToString());
break;
default:
base.SetValueForKey(key, val);
break;
}
}
}
