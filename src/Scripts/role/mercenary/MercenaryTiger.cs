/*
 * Role with its own skill hurt effect and rSpeed 4.
 */
using UnityEngine;

public class MercenaryTiger : RoleObject
{
	public MercenaryTiger ()
	{
		skillHurtEffectName = "tiger_skill_hurt";
		rSpeed = 4f;
	}
}
