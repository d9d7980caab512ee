/*
 * Role that fires an effect arrow on a Bezier path at speed 20 and angle 0, with its own hurt
 * effect for each of the three hits and rSpeed 3.
 */
using UnityEngine;

public class MercenaryLiberty : RoleObject
{
	public MercenaryLiberty ()
	{
		arrowName = "liberty_attack_arrow";
		arrowIsEffect = true;
		
		attackHurtEffectName = "liberty_attack_1_hurt";
		arrowHurtEffectName = "liberty_attack_hurt";
		skillHurtEffectName = "liberty_skill_hurt";
		
		arrowSpeed = 20f;
		arrowAngle = 0f;
		arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
		rSpeed = 3f;
	}
}
