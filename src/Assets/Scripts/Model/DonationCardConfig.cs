/// <summary>
/// 许愿卡经验卡每日限制配置
/// </summary>
public class DonationCardConfig : CModel
{
	public int exp {
		get; set;
	}

	/// <summary>
	/// 卡牌稀有度
	/// </summary>
	public int rarity {
		get; set;
	}

	/// <summary>
	/// 每日限额
	/// </summary>
	public Money money {
		get; set;
	}

	/// <summary>
	/// 每张卡的徽章奖励
	/// </summary>
	public int creditReward {
		get; set;
	}

	public override void SetValueForKey (string key, object val)
	{
		switch (key) {
		// money arrives as text and is parsed into a Money; every other key goes to the base
		// setter.
		case "money":
			money = FieldTransform.MoneyTransform (val.ToString ());
			return;
		}
		base.SetValueForKey (key, val);
	}
}
