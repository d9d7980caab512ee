/*
 * Role with its own attack hurt effect and rSpeed 4.
 */
using UnityEngine;

public class MercenaryBoar : RoleObject
{
	public MercenaryBoar ()
	{
		attackHurtEffectName = "boar_attack_hurt";
		rSpeed = 4f;
	}
}
