 using System;

/// <summary>
/// 内购货币 
/// </summary>
public class IapMoney: IapItem
{
/// <summary>
/// IapMoney的无参数构造函数。
/// </summary>
public IapMoney()
{
}

///<summary>奖励</summary>
public Money reward { get; set; }
///<summary>赠送</summary>
public Money bonus { get; set; }
///<summary>接受优惠券</summary>
public bool acceptCoupon { get; set; }
/// <summary>
/// 通过设置键值
/// </summary>
/// <param name="key">键值</param>
/// <param name="val">键值</param>
public override void SetValueForKey(string key, object val)
{
// reward and bonus arrive as strings and must be parsed into Money. All other keys get the default
// handling.
switch (key)
{
case "reward":
reward = FieldTransform.MoneyTransform(val.ToString());
break;
case "bonus":
bonus = FieldTransform.MoneyTransform(val.ToString());
break;
default:
base.SetValueForKey(key, val);
break;
}
}
/// <summary>
/// 获取总金额
/// </summary>
/// <returns>奖励+赠送</returns>
public override Int64 GetTotalAmount()
{
// bonus is optional and counts as 0 when null, but reward must be set. For example, reward 100
// plus bonus 20 gives 120.
return (this.reward.amount + (this.bonus == null ? 0 : this.bonus.amount));
}
}
