/*
 * Role with its own attack and skill hurt effects and rSpeed 4.
 */
using UnityEngine;

public class MercenaryTurkey : RoleObject
{
	public MercenaryTurkey ()
	{
		attackHurtEffectName = "turkey_attack_hurt";
		skillHurtEffectName = "turkey_skill_hurt";
		rSpeed = 4f;
	}
}
