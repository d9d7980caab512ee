/*
 * Role with separate attack and skill arrows on a Bezier path at angle 10 and speed 40, and rSpeed
 * 4.
 */
using UnityEngine;

public class MercenaryForesthunter : RoleObject
{
	public MercenaryForesthunter ()
	{	
		arrowName = "foresthunter_arrow";
		skillArrowName = "foresthunter_skillarrow";
				
		arrowSpeed = 40f;
		arrowAngle = 10f;
		arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
		
		rSpeed = 4f;
	}
	
}
