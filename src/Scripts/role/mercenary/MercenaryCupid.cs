/*
 * Role that fires a non-effect arrow on a Bezier path at angle 10 and speed 40, with its own hurt
 * effects and rSpeed 4.
 */
using UnityEngine;

public class MercenaryCupid : RoleObject
{
	public MercenaryCupid ()
	{
		arrowName = "cupid_arrow";
		attackHurtEffectName = "cupid_attack_1_hurt";
		arrowHurtEffectName = "cupid_attack_hurt";
		skillHurtEffectName = "cupid_skill_hurt";
		
		arrowSpeed = 40f;
		arrowAngle = 10f;
		arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
		
		rSpeed = 4f;
	}
	
}
