/*
 * Role with its own attack and skill hurt effects, the ROLE_MOVE_PREPARE_OVER walk type and rSpeed
 * 4.
 */
using UnityEngine;

public class MercenaryDracula : RoleObject
{
	public MercenaryDracula ()
	{
		attackHurtEffectName = "dracula_attack_hurt";
		skillHurtEffectName = "dracula_skill_hurt";
		walkType = Constant.ROLE_MOVE_PREPARE_OVER;
		
		rSpeed = 4f;
	}
}
