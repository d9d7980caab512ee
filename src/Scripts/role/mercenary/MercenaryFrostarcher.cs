/*
 * Role that fires a Bezier-path arrow at angle 10 and speed 40, with rSpeed 4.
 */
using UnityEngine;

public class MercenaryFrostarcher : RoleObject
{
	public MercenaryFrostarcher ()
	{
		arrowName = "frostarcher_arrow";
		arrowSpeed = 40f;
		arrowAngle = 10f;
		arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
		
		rSpeed = 4f;
	}
	
}
