/*
 * Role with its own hurt effect for each of the three hit kinds, the FLY_ARROW_TYPE_TO_LIGHTING
 * arrow type and rSpeed 4.
 */
using UnityEngine;

public class MercenaryJungleshaman : RoleObject
{
	public MercenaryJungleshaman ()
	{
		attackHurtEffectName = "jungleshaman_attack_hurt";
		arrowHurtEffectName = "jungleshaman_attack_hurt";
		skillHurtEffectName = "jungleshaman_skill_hurt";
		arrowType = Constant.FLY_ARROW_TYPE_TO_LIGHTING;
		rSpeed = 4f;
	}
}
