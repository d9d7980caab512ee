/*
 * Role with its own skill hurt effect and rSpeed 4.
 */
using UnityEngine;

public class MercenaryHellboy : RoleObject
{
	public MercenaryHellboy ()
	{
		skillHurtEffectName = "hellboy_skill_hurt";
		rSpeed = 4f;
	}
}
