/*
 * Role with its own attack hurt effect, point-type arrows and rSpeed 4.
 */
using UnityEngine;

public class MercenaryMechadoctor : RoleObject
{
	public MercenaryMechadoctor ()
	{
		 attackHurtEffectName = "mechadoctor_attack_hurt";
		 arrowType = Constant.FLY_ARROW_TYPE_BY_POINT;
		 rSpeed = 4f;
	}
}
