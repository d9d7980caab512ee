/*
 * Role that overrides only the skill hurt effect and sets rSpeed to 4.
 */
using UnityEngine;

public class MercenaryAres : RoleObject
{
	public MercenaryAres ()
	{
		skillHurtEffectName = "ares_skill_hurt";
		rSpeed = 4f;
	}
}
