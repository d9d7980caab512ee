/*
 * Monster that fires an effect arrow on a Bezier path at angle 50, with shape type 0, its own
 * arrow hurt effect and rSpeed 4.
 */
using UnityEngine;



	public class MonsterGoblin : RoleObject
	{
		public MonsterGoblin ()
		{
			arrowHurtEffectName = "goblin_attack_arrow_hurt";
			arrowName = "goblin_arrow";
			arrowIsEffect = true;
			arrowAngle = 50f;
			arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
			rSpeed = 4f;
			
			arrowShapeType = 0;
		}
	}
