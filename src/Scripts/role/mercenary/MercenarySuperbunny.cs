/*
 * Role with its own attack hurt effect and rSpeed 4.
 */
using UnityEngine;

public class MercenarySuperbunny : RoleObject
{
	public MercenarySuperbunny ()
	{
		attackHurtEffectName = "bunnybig_attack_hurt";
		rSpeed = 4f;
	}
}
