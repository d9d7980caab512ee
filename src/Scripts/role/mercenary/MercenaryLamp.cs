/*
 * Role that walks with ROLE_MOVE_START_END at rSpeed 4, with reScaleNa set to 0.8 instead of 1.
 */
using UnityEngine;

public class MercenaryLamp : RoleObject
{
	public MercenaryLamp ()
	{
		walkType = Constant.ROLE_MOVE_START_END;
		
		rSpeed = 4f;
		reScaleNa = 0.8f;
	}
}
