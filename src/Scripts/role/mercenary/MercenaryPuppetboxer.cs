/*
 * Role with its own attack and skill hurt effects and rSpeed 4.
 */
using UnityEngine;

public class MercenaryPuppetboxer : RoleObject
{
	public MercenaryPuppetboxer ()
	{
		attackHurtEffectName = "puppetboxer_attack_hurt";
		skillHurtEffectName = "puppetboxer_skill_hurt";
		rSpeed = 4f;
	}
}
