/*
 * Role with the axe variant of the common hit effect, its own skill hurt effect and rSpeed 4.
 */
using UnityEngine;

public class MercenaryOrcwarrior : RoleObject
{
	public MercenaryOrcwarrior ()
	{
		skillHurtEffectName = "orcwarrior_skill_hurt";
		attackHurtEffectName = "common_attack_hurt_axe";
		rSpeed = 4f;
	}
}
