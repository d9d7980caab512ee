/*
 * Role with its own attack and skill hurt effects and rSpeed 4.
 */
using UnityEngine;

public class MercenarySumo : RoleObject
{
	public MercenarySumo ()
	{
		rSpeed = 4f;
		attackHurtEffectName = "sumo_attack_hurt";
		skillHurtEffectName = "sumo_skill_hurt";
	}
}
