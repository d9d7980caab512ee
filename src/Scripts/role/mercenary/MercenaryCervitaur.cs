/*
 * Role that fires a non-effect arrow on a Bezier path at angle 40 and speed 40, with its own hurt
 * effects and rSpeed 5.
 */
using UnityEngine;

public class MercenaryCervitaur : RoleObject
{
	public MercenaryCervitaur ()
	{
		arrowName = "cervitaur_arrow";
		arrowHurtEffectName = "cervitaur_attack_hurt";
				
		attackHurtEffectName = "cervitaur_attack_1_hurt";
		arrowSpeed = 40f;
		arrowAngle = 40f;
		arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
		rSpeed = 5f;	
	}
}
