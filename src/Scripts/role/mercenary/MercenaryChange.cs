/*
 * Role that fires an effect arrow on a Bezier path at speed 20 and angle 0, with shape type 0, its
 * own hurt effects and rSpeed 4.
 */
using UnityEngine;



	public class MercenaryChange : RoleObject
	{
		public MercenaryChange ()
		{
			arrowIsEffect = true;
			arrowShapeType = 0;
			arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
			arrowSpeed = 20f;
			arrowAngle = 0f; 
			rSpeed = 4;
			arrowHurtEffectName = "change_attack_hurt";
			skillHurtEffectName = "change_skill_hurt";
		}
	}
