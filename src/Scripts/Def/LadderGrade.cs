/// <summary>
/// 天梯赛阶位
/// </summary>
public class LadderGrade : CModel
{
/// <summary>
/// LadderGrade的无参数构造函数。
/// </summary>
public LadderGrade()
{
}

///<summary>阶位编号</summary>
public int grade { get; set; }
///<summary>阶位名</summary>
public string name { get; set; }
///<summary>获取所需积分</summary>
public int score { get; set; }
///<summary>每日赏金宝箱</summary>
public string dailyChestCode { get; set; }
///<summary>最终奖金</summary>
public Money moneyReward { get; set; }
///<summary>捐献信用度</summary>
public int donationCreditDailyLimit { get; set; }
///<summary>会员捐献信用度</summary>
public int membershipDonationCreditDailyLimit { get; set; }
/// <summary>
/// 通过设置键值来设置对象属性
/// </summary>
/// <param name="key">键值</param>
/// <param name="val">属性值</param>
public override void SetValueForKey(string key, object val)
{
// moneyReward arrives as a string and is converted with FieldTransform.MoneyTransform. Every other
// key goes to the base CModel handling.
switch (key)
{
case "moneyReward":
moneyReward = FieldTransform.MoneyTransform(val.ToString());
break;
default:
base.SetValueForKey(key, val);
break;
}
}
///<summary>捐赠每日限制</summary>
public int donationDailyLimit
{
get
{
// Picks the membership limit when the player holds the GUILD_DONATION membership, otherwise the
// regular daily credit limit. With 100 regular and 200 membership, a member gets 200.
return GameUtil.CheckMemberShip(MembershipParams.GUILD_DONATION) ? membershipDonationCreditDailyLimit : donationCreditDailyLimit;
}
}
}
