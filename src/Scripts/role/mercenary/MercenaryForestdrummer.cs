/*
 * Role with its own skill hurt effect and rSpeed 4.
 */
using UnityEngine;

public class MercenaryForestdrummer : RoleObject
{
	public MercenaryForestdrummer ()
	{
		skillHurtEffectName = "forestdrummer_skill_hurt";
		rSpeed = 4f;
	}
}
