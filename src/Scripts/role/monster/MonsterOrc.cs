/*
 * Monster with rSpeed 4 and the stick variant of the common hit effect.
 */
using UnityEngine;



	public class MonsterOrc : RoleObject
	{
		public MonsterOrc ()
		{	    
				rSpeed = 4f;
		
		attackHurtEffectName = "common_attack_hurt_stick";
		}
	}
