/*
 * Role with its own attack hurt effect and rSpeed 4.
 */
using UnityEngine;

public class MercenaryWildreferee : RoleObject
{
	public MercenaryWildreferee ()
	{
		attackHurtEffectName = "wildreferee_attack_hurt";
		rSpeed = 4f;
	}
}
