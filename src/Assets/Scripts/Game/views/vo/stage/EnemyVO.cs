/*
 * Builds enemy card view objects from a monster, an owned mercenary or a mercenary at a given
 * level. Image names are composed from rarity and attack type, e.g. rarity 3 gives
 * "hero_card_border_3" and "hero_level_bg_3".
 */
using UnityEngine;

public class EnemyVO : StaticalCardVO
{
	public EnemyVO ()
	{
	}

	public int level { get; set; }
	public string attackTypeImage { get; set; }
	public bool isBoss { get; set; }
	public string levleBGImage { get; set; }

	public static EnemyVO Initialize (Monster monster)
	{
		var self = new EnemyVO ();
		self.headerImage = monster.resource.icon;
		self.borderImage = string.Format ("hero_card_border_{0}", monster.rarity);
		self.level = monster.level;
		self.attackTypeImage = string.Format ("icon_attack_type_{0}", monster.attackType);
		self.levleBGImage = string.Format ("hero_level_bg_{0}", monster.rarity);
		// Only monsters can be bosses; the mercenary overloads always set isBoss to false.
		self.isBoss = monster.isBoss ();
		return self;
	}

	public static EnemyVO Initialize (ActorMercenary am)
	{
		var mercenary = am.GetMercenary ();
		var self = new EnemyVO ();
		self.headerImage = mercenary.resource.icon;
		self.borderImage = string.Format ("hero_card_border_{0}", mercenary.rarity);
		// Level comes from the owned mercenary, while images come from its static definition.
		self.level = am.level;
		self.attackTypeImage = string.Format ("icon_attack_type_{0}", mercenary.attackType);
		self.levleBGImage = string.Format ("hero_level_bg_{0}", mercenary.rarity);
		self.isBoss = false;
		return self;
	}

	public static EnemyVO Initialize (Mercenary mercenary, int level)
	{
		var self = new EnemyVO ();
		// Only this overload fills id and name; the others leave them at their defaults.
		self.id = mercenary.id;
		self.name = mercenary.name;
		self.headerImage = mercenary.resource.icon;
		self.borderImage = string.Format ("hero_card_border_{0}", mercenary.rarity);
		self.level = level;
		self.attackTypeImage = string.Format ("icon_attack_type_{0}", mercenary.attackType);
		self.levleBGImage = string.Format ("hero_level_bg_{0}", mercenary.rarity);
		self.isBoss = false;
		return self;
	}
}
