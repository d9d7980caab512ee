/*
 * Monster that fires an effect arrow on a Bezier path at speed 40 and the default angle of 0, with
 * its own hurt effects and rSpeed 4.
 */
using UnityEngine;



	public class MonsterShaman : RoleObject
	{
		public MonsterShaman ()
		{			
			arrowName = "shaman_attack_arrow";
			arrowHurtEffectName = "shaman_attack_arrow_hurt";
			attackHurtEffectName = "shaman_attack_1_hurt";
			
			arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
			
			arrowIsEffect = true;
			arrowSpeed = 40f;
			
			rSpeed = 4f;
		}
	}
