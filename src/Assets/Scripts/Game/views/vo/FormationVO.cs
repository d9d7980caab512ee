/*
 * Pairs a hero card view object with a 2D position for laying out a combat formation. Each static
 * factory builds a fresh unit from a different source (combat form unit, owned or plain mercenary,
 * team member, monster) and picks the matching HeroCardVO conversion, so callers choose the
 * overload that fits their data.
 */
using UnityEngine;

public class FormationUnit
{
	public FormationUnit ()
	{
	}

	public HeroCardVO unit { get; set; }
	public Vector2 position { get; set; }

	public static FormationUnit Initialize (CombatFormUnit unit)
	{
		var mercenary = unit.mercenary;
		var self = new FormationUnit ();
		// Source x and y are cast to float to build the Vector2.
		self.position = new Vector2 ((float)unit.x, (float)unit.y);
		self.unit = HeroCardVO.TransformActorMercenary (mercenary);

		return self;
	}

	public static FormationUnit Initialize (ActorMercenary mercenary, float x, float y)
	{
		var self = new FormationUnit ();
		self.position = new Vector2 (x, y);
		self.unit = HeroCardVO.TransformActorMercenary (mercenary);

		return self;
	}

	public static FormationUnit InitializeBeta (Mercenary mercenary, float x, float y)
	{
		var self = new FormationUnit ();
		self.position = new Vector2 (x, y);
		self.unit = HeroCardVO.TransformActorMercenaryForPVPBate (mercenary);

		return self;
	}

	public static FormationUnit InitializeActivity (Mercenary mercenary, float x, float y)
	{
		var self = new FormationUnit ();
		self.position = new Vector2 (x, y);
		self.unit = HeroCardVO.TransformActorMercenaryActivity (mercenary);

		return self;
	}

	public static FormationUnit Initialize (CombatTeamMember member)
	{
		var self = new FormationUnit ();
		self.position = new Vector2 ((float)member.x, (float)member.y);
		self.unit = HeroCardVO.TransformMonster (member.monster);

		return self;
	}

	public static FormationUnit Initialize (Monster monster, Vector2 position)
	{
		var self = new FormationUnit ();
		self.position = position;
		self.unit = HeroCardVO.TransformMonster (monster);

		return self;
	}

	/// <summary>
	/// No position is given here, so position stays at Vector2's default of (0, 0); the level is
	/// passed through to the card conversion.
	/// </summary>
	public static FormationUnit Initialize (Mercenary mercenary, int level)
	{
		var self = new FormationUnit ();
		self.unit = HeroCardVO.TransformActorMercenary (mercenary, level);

		return self;
	}


}
