/*
 * Describes a chest's rewards as currency and mercenary amounts keyed by target id, plus an
 * optional special mercenary. The static helpers dispatch on a target type, where 1 selects a
 * mercenary, 2 an actor attribute and 4 a currency, to fetch a resource, name or border key.
 * Initialize builds a chest from acquisition results.
 */
using System.Collections.Generic;
using FullSerializer;

public class ActorChest : Model {
	public const string ACTOR_CHEST_OPENED = "actor_chest_opened";
	public string chestCode { get; set; }
	public IntJsonMap<int> moneys { get; set; }
	public IntJsonMap<int> mercenaries { get; set; }
	public IdValue<int, int> specialMercenary { get; set; }
	public Mercenary GetSpecialMercenary() {
		return specialMercenary == null ? null : DataHelper.GetMercenary(specialMercenary.id);
	}
	[fsProperty("chest")]
	Chest chestFromJson { get; set; }
	public Chest chest {
		get{
			// A chest decoded from the JSON "chest" field wins; otherwise it is looked up by
			// chestCode on each read.
			return chestFromJson != null ? chestFromJson : DataHelper.GetChest(chestCode);
		}
		set{
			chestFromJson = value;
		}
	}

	public static Resource GetResource(int targetType, int targetId) {
		switch (targetType) {
		case 1:
			Mercenary mercenary = DataHelper.GetMercenary (targetId);
			return mercenary.resource;
		case 2:
			ActorAttribute attr = DataHelper.GetActorAttribute (targetId);
			return attr.resource;
		case 4:
			Currency currency = DataHelper.GetCurrency (targetId);
			return currency.resource;
		default:
			return null;
		}
	}

	public static string GetName(int targetType, int targetId) {
		switch (targetType) {
		case 1:
			Mercenary mercenary = DataHelper.GetMercenary (targetId);
			return mercenary.name;
		case 2:
			ActorAttribute attr = DataHelper.GetActorAttribute (targetId);
			return attr.name;
		case 4:
			Currency currency = DataHelper.GetCurrency (targetId);
			return currency.name;
		default:
			return null;
		}
	}

	public static string GetBorder(int targetType, int targetId) {
		switch (targetType) {
		case 1:
			Mercenary mercenary = DataHelper.GetMercenary (targetId);
			// The border key ends in the mercenary's rarity, so rarity 3 gives hero_card_border_3;
			// attribute and currency targets use hero_card_border_0.
			return "hero_card_border_" + mercenary.rarity;
		case 2:
			return "hero_card_border_0";
		case 4:
			return "hero_card_border_0";
		default:
			return null;
		}
	}

	public static ActorChest Initialize(List<Acquisition> acquisitions , string chestCode) {
		var actorChest = new ActorChest ();
		actorChest.chestCode = chestCode;
		actorChest.moneys = new IntJsonMap<int> ();
		actorChest.mercenaries = new IntJsonMap<int> ();
		foreach (Acquisition acquisition in acquisitions) {
			// Only mercenary (type 1) and currency (type 4) acquisitions are kept, and others such
			// as type 2 are dropped. Amounts are cast to int.
			switch (acquisition.targetType) {
			case 1:
				actorChest.mercenaries.Add (acquisition.targetId, (int)acquisition.amount);
				break;
			case 4:
				actorChest.moneys.Add (acquisition.targetId, (int)acquisition.amount);
				break;
			}
		}
		return actorChest;
	}
}
