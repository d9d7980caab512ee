/*
 * Role with its own attack and skill hurt effects and rSpeed 6.
 */
using UnityEngine;

public class MercenaryPanda : RoleObject
{
	public MercenaryPanda ()
	{
		attackHurtEffectName = "panda_attack_hurt";
		skillHurtEffectName = "panda_skill_hurt";
		rSpeed = 6;
	}
}
