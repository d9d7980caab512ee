/*
 * Monster with rSpeed 4 and the hammer variant of the common hit effect.
 */
using UnityEngine;



	public class MonsterBear : RoleObject
	{
		public MonsterBear ()
		{
			rSpeed = 4f;
			
			attackHurtEffectName = "common_attack_hurt_hammer";
		}
	}
