/*
 * Monster that fires a non-effect Bezier-path arrow at angle 40, with rSpeed 4.
 */
using UnityEngine;



	public class MonsterJackal : RoleObject
	{
		public MonsterJackal ()
		{
			arrowName = "jackal_arrow";
			arrowIsEffect = false;
			arrowAngle = 40f;
			arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
			
			rSpeed = 4f;
		}
		
	}
