/*
 * Holds a chest's reward definition: money ranges per currency, mercenary counts, a featured
 * mercenary with its amount range, and a display resource. It is filled either key by key through
 * SetValueForKey, where each range bound arrives as its own key and is merged into one RangeBean
 * per currency. It can also be filled from JSON through the nested converter, which rekeys the
 * string-keyed money and mercenaries objects by int.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FullSerializer;

/// <summary>
/// 宝箱
/// </summary>
[fsObject (Converter = typeof(Chest.JsonConverter))]
public class Chest : CModel
{
	/// <summary>
	/// Both dictionaries start empty, not null, so SetValueForKey can add ranges without a null
	/// check.
	/// </summary>
	public Chest ()
	{
		money = new Dictionary<int, RangeBean> ();
		mercenaries = new Dictionary<int, int> ();
	}

	public string code {
		get; set;
	}

	public string name {
		get; set;
	}

	//雇佣兵总数量
	public int totalMercenaryAmount {
		get; set;
	}

	public Dictionary<int, RangeBean> money {
		get; set;
	}

	public Dictionary<int, int> mercenaries {
		get; set;
	}

	//宝箱代表的雇佣兵
	public int specialMercenary {
		get; set;
	}
	//宝箱代表的雇佣兵数量
	public RangeBean specialMercenaryAmount {
		get; set;
	}

	//资源代码
	public string resourceCode {
		get; set;
	}
	//类型
	public int type {
		get; set;
	}

	//额外奖励几率
	public float bonusChance {
		get; set;
	}

	public int legendaryChance {
		get; set;
	}

	//参数
	public int @params {
		get; set;
	}

	public Resource resource {
		get {
			return DataHelper.GetResource (resourceCode);
		}
	}

	public Mercenary GetSpecialMercenary ()
	{
		return DataHelper.GetMercenary (specialMercenary);
	}

	/// <summary>
	/// Values look like "currencyId|amount"; moneyMin "1|100" then moneyMax "1|300" leave money[1]
	/// spanning 100 to 300, in either order.
	/// </summary>
	public override void SetValueForKey (string key, object val)
	{
		if (key == "moneyMin" || key == "moneyMax") {
			int[] values = FieldTransform.IntArrayTransform (val as string, '|');
			int currencyId = values [0];
			int amount = values [1];
			RangeBean range;
			// Reuses the RangeBean made by the partner key so min and max land on one object.
			if (!this.money.TryGetValue (currencyId, out range)) {
				range = new RangeBean ();
				this.money [currencyId] = range;
			}
			if (key == "moneyMin") {
				range.min = amount;
			} else {
				range.max = amount;
			}
		} else if (key == "bonusMin" || key == "bonusMax") {
			// Bonus bounds use the same format and are stored in the same money dictionary by
			// currency id.
			int[] bonusValues = FieldTransform.IntArrayTransform (val as string, '|');
			int bonusCurrencyId = bonusValues [0];
			int bonusAmount = bonusValues [1];
			RangeBean bonusRange;
			if (!this.money.TryGetValue (bonusCurrencyId, out bonusRange)) {
				bonusRange = new RangeBean ();
				this.money [bonusCurrencyId] = bonusRange;
			}
			if (key == "bonusMin") {
				bonusRange.min = bonusAmount;
			} else {
				bonusRange.max = bonusAmount;
			}
		} else {
			base.SetValueForKey (key, val);
		}
	}

	private class JsonConverter : ModelConverter<Chest>
	{
		protected override fsResult DeSerializeProperty (Dictionary<string, fsData> data, ref Chest model, string propName)
		{
			fsResult fsResult = fsResult.Success;
			fsData propData = null;
			// Missing or null properties are skipped, keeping the constructor's empty
			// dictionaries, and the result stays Success.
			if (data.TryGetValue (propName, out propData) && !(propData == null) && !propData.IsNull) {
				if (propName != null) {
					if (propName == "money") {
						model.money = JSON.Map<int, RangeBean> (propData.AsDictionary, (string key) => Utils.CheckInt (key), (fsData val) => JSON.Decode<RangeBean> (val));
						return fsResult;
					}
					if (propName == "mercenaries") {
						// Mercenary counts are read as 64-bit values and narrowed with
						// Utils.CheckInt.
						model.mercenaries = JSON.Map<int, int> (propData.AsDictionary, (string key) => Utils.CheckInt (key), (fsData val) => Utils.CheckInt (val.AsInt64));
						return fsResult;
					}
				}
				fsResult += base.DeSerializeProperty (data, ref model, propName);
			}
			return fsResult;
		}
	}
}
