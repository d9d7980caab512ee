/*
 * Trap that only replaces the default effect asset with its own.
 */
using UnityEngine;

public class TrapPresetMakeDamage : TrapObject
{
	public TrapPresetMakeDamage ()
	{
		trapEffectAssert = "traptakedamage_hurt";
	}	
}
