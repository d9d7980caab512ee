/*
 * Role with its own attack and skill hurt effects and rSpeed 4.
 */
using UnityEngine;

public class MercenaryGhostsamurai : RoleObject
{
	public MercenaryGhostsamurai ()
	{
		attackHurtEffectName = "ghostsamurai_attack_hurt";
		skillHurtEffectName = "ghostsamurai_skill_hurt";
		rSpeed = 4f;
	}
}
