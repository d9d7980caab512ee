/*
 * Reads a serialized Actor one property at a time. Face and title become lookups by integer id,
 * money becomes Money values keyed by currency id, and chapters become a two-level map of integer
 * keys to decoded ActorChapter entries. Absent properties are skipped, and any other property goes
 * to the base converter.
 */
using System.Collections.Generic;
using FullSerializer;
class ActorConverter : ModelConverter<Actor> {
	protected override fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref Actor model, string propName) {
		var result = fsResult.Success;
		fsData v = null;
		if (!data.TryGetValue(propName, out v)) {
			return result;
		}
		switch (propName) {
			case "face":
				model.face = DataHelper.GetFace(Utils.CheckInt(v.AsInt64));
				break;
			case "title":
				model.title = DataHelper.GetTitle(Utils.CheckInt(v.AsInt64));
				break;
			case "money":
				model.money = JSON.Map(v.AsDictionary, Utils.CheckInt<string>, (int key, fsData val) => {
					return new Money(
						DataHelper.GetCurrency(key),
						val.AsInt64
					);
				});
				break;
			case "chapters":
				model.chapters = JSON.Map(v.AsDictionary, Utils.CheckInt<string>, val => {
					return JSON.Map(val.AsDictionary, Utils.CheckInt<string>, JSON.Decode<ActorChapter>);
				});
				break;
			default:
				result += base.DeSerializeProperty(data, ref model, propName);
				break;
		}
		return fsResult.Success;
	}
}
