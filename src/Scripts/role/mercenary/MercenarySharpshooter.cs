/*
 * Role that fires a Bezier-path arrow at angle 10 and speed 40, with its own skill hurt effect and
 * rSpeed 4.
 */
using UnityEngine;

public class MercenarySharpshooter : RoleObject
{
	public MercenarySharpshooter ()
	{
		arrowName = "sharpshooter_arrow";
		skillHurtEffectName = "sharpshooter_skill_arrow_hurt";
		
		arrowSpeed = 40f;
		arrowAngle = 10f;
		arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
		
		rSpeed = 4f;
	}
}
