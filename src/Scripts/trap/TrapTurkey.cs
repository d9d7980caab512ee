/*
 * Trap with its own effect asset that plays the die animation but keeps the default summon way.
 */
using UnityEngine;

public class TrapTurkey : TrapObject
{
	public TrapTurkey ()
	{
		trapEffectAssert = "trapturkey_addhp";
		trapEffectAnimation = Constant.ROLE_ANIMATION_DIE;
	}
}
