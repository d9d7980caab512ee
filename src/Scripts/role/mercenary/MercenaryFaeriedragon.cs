/*
 * Role that fires an effect arrow on a Bezier path at speed 20 and angle 0, with its own attack
 * and arrow hurt effects and rSpeed 4.
 */
using UnityEngine;

public class MercenaryFaeriedragon : RoleObject
{
	public MercenaryFaeriedragon ()
	{		
		arrowName = "faeriedragon_attack_arrow";
		arrowIsEffect = true;
		
		attackHurtEffectName = "faeriedragon_attack_1_hurt";
		arrowHurtEffectName = "faeriedragon_attack_arrow_hurt";
		
		arrowSpeed = 20f;		
		arrowAngle = 0f;		
		arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
		rSpeed = 4f;
	}
	
}
