/*
 * Trap that only replaces the default effect asset with its own.
 */
using UnityEngine;

public class TrapEmbers : TrapObject
{
	public TrapEmbers ()
	{
		trapEffectAssert = "trapembers_attack_hurt";
	}	
}
