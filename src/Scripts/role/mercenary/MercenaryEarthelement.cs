/*
 * Role with separate effect arrows for attack and skill on a Bezier path at speed 20 and angle 30,
 * with shape type 0. Its rSpeed stays at the default of 2.
 */
using UnityEngine;

public class MercenaryEarthelement : RoleObject
{
	public MercenaryEarthelement ()
	{
		arrowName = "earthelement_arrow";
		skillArrowName = "earthelement_skill_arrow";
		arrowIsEffect = true;
		
		attackHurtEffectName = "earthelement_arrow_hurt";
		arrowHurtEffectName = "earthelement_arrow_hurt";
		skillHurtEffectName = "earthelement_skill_arrow_hurt";
		
		arrowSpeed = 20f;
		arrowAngle = 30f;
		arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
		
		arrowShapeType = 0;
	}
}
