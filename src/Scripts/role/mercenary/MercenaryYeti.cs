/*
 * Role with its own attack and skill hurt effects and rSpeed 4.
 */
using UnityEngine;

public class MercenaryYeti : RoleObject
{
	public MercenaryYeti ()
	{
		attackHurtEffectName = "yeti_attack_hurt";
		skillHurtEffectName = "yeti_skill_hurt";
		rSpeed = 4f;
	}
}
