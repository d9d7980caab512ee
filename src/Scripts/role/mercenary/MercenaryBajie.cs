/*
 * Role with its own attack and arrow hurt effects, point-type arrows and rSpeed 5.
 */
using UnityEngine;

public class MercenaryBajie : RoleObject
{
	public MercenaryBajie ()
	{
		attackHurtEffectName = "bajie_attack_1_hurt";
		arrowHurtEffectName = "bajie_attack_hurt";
		
		arrowType = Constant.FLY_ARROW_TYPE_BY_POINT;
		rSpeed = 5f;
	}
}
