/*
 * Role that uses one effect for both attack and skill hits, walks with ROLE_MOVE_START_END, and
 * has rSpeed 4.
 */
using UnityEngine;

public class MercenaryWukong : RoleObject
{
	public MercenaryWukong ()
	{
		attackHurtEffectName = "wukong_attack_hurt";
		skillHurtEffectName = "wukong_attack_hurt";
		walkType = Constant.ROLE_MOVE_START_END;
		rSpeed = 4;
	}
}
