/*
 * Role with its own attack hurt effect and rSpeed 4.
 */
using UnityEngine;

public class MercenaryPatrick : RoleObject
{
	public MercenaryPatrick ()
	{
		attackHurtEffectName = "patrick_attack_hurt";
		rSpeed = 4f;
	}
}
