/*
 * Role with its own hurt effect for each of the three hit kinds, point-type arrows and rSpeed 4.
 */
using UnityEngine;

public class MercenaryDeath : RoleObject
{
	public MercenaryDeath ()
	{
		attackHurtEffectName = "death_attack_hurt";
		arrowHurtEffectName = "death_attack_hurt";
		skillHurtEffectName = "death_skill_hurt";
		
		arrowType = Constant.FLY_ARROW_TYPE_BY_POINT;
		rSpeed = 4f;
	}
}
