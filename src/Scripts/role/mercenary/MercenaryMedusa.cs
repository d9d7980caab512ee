/*
 * Role with separate attack and skill arrows on a Bezier path at the default angle of 0 and speed
 * of 40, its own hurt effects, and rSpeed 4.
 */
using UnityEngine;

public class MercenaryMedusa : RoleObject
{
	public MercenaryMedusa ()
	{
		arrowName = "medusa_arrow";
		skillArrowName = "medusa_skillarrow";
		
		attackHurtEffectName = "medusa_attack_1_hurt";
		arrowHurtEffectName = "medusa_attack_arrow_hurt";
		skillHurtEffectName = "medusa_skill_arrow_hurt";
		
		arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
		
		rSpeed = 4f;
	}
	
}
