/*
 * Role with its own attack and skill hurt effects and rSpeed 4.
 */
using UnityEngine;

public class MercenaryGoblinGamer : RoleObject
{
	public MercenaryGoblinGamer ()
	{		
		attackHurtEffectName = "goblingamer_attack_hurt";
		skillHurtEffectName = "goblingamer_skill_hurt_1";
		rSpeed = 4f;
	}
}
