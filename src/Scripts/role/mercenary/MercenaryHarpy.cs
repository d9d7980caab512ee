/*
 * Role with its own skill hurt effect and rSpeed 4.
 */
using UnityEngine;

public class MercenaryHarpy : RoleObject
{
	public MercenaryHarpy ()
	{
		skillHurtEffectName = "harpy_skill_hurt";
		rSpeed = 4f;
	}
}
