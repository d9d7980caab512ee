/*
 * Role that fires an effect arrow on a Bezier path at speed 20, half the default of 40, and uses
 * its own hurt effects.
 */
using UnityEngine;

public class MercenaryArcanewitch : RoleObject
{
	public MercenaryArcanewitch ()
	{
		arrowName = "arcanewitch_attack_arrow";
		arrowIsEffect = true;
		
		attackHurtEffectName = "common_attack_hurt_stick";
		arrowHurtEffectName = "arcanewitch_attack_arrow_hurt";
		skillHurtEffectName = "arcanewitch_skill_effect";
		arrowSpeed = 20f;		
		arrowAngle = 0f;
		arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
		rSpeed = 4f;
	}	
}
