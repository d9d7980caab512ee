/*
 * Role with its own attack hurt effect, the Bezier arrow type and rSpeed 4.
 */
using UnityEngine;

public class MercenaryFrankenstein : RoleObject
{
	public MercenaryFrankenstein ()
	{
		attackHurtEffectName = "frankenstein_attack_hurt";
		arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
		rSpeed = 4;
	}
}
