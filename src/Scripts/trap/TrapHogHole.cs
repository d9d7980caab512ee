/*
 * Trap that only replaces the default effect asset with its own.
 */
using UnityEngine;

public class TrapHogHole : TrapObject
{
	public TrapHogHole ()
	{
		trapEffectAssert = "traphoghole_attack_hurt";
	}	
}
