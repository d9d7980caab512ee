/*
 * Role with its own attack and skill hurt effects and rSpeed 4.
 */
using UnityEngine;

public class MercenarySharkman : RoleObject
{
	public MercenarySharkman ()
	{
		attackHurtEffectName = "sharkman_attack_hurt";
		skillHurtEffectName = "sharkman_skill_hurt";
		rSpeed = 4f;
	}
}
