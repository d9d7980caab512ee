/*
 * Role with its own attack hurt effect and rSpeed 4.
 */
using UnityEngine;

public class MercenaryPastor : RoleObject
{
	public MercenaryPastor ()
	{
		attackHurtEffectName = "pastor_attack_hurt";
		rSpeed = 4f;
	}
}
