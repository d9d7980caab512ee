/*
 * Role with rSpeed 4 and the hammer variant of the common hit effect.
 */
using UnityEngine;

public class MercenaryBearwarrior : RoleObject
{
	public MercenaryBearwarrior ()
	{
		rSpeed = 4f;
		attackHurtEffectName = "common_attack_hurt_hammer";
	}
}
