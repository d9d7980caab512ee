/*
 * Role with its own attack and skill hurt effects and rSpeed 4.
 */
using UnityEngine;

public class MercenaryChineseLion : RoleObject
{
	public MercenaryChineseLion ()
	{
		attackHurtEffectName = "chineselion_attack_hurt";
		skillHurtEffectName = "chineselion_skill_hurt";
		rSpeed = 4f;
	}
}
