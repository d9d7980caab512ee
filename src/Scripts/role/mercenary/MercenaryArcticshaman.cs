/*
 * Role with the stick hit effect, its own arrow hurt effect, point-type arrows and rSpeed 4.
 */
using UnityEngine;

public class MercenaryArcticshaman : RoleObject
{
	public MercenaryArcticshaman ()
	{
		attackHurtEffectName = "common_attack_hurt_stick";
		arrowHurtEffectName = "arcticshaman_attack_hurt";
		arrowType = Constant.FLY_ARROW_TYPE_BY_POINT;
		rSpeed = 4f;
	}
}
