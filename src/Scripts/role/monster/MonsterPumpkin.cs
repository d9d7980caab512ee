/*
 * Monster that changes only rSpeed, setting it to 4 instead of 2.
 */
using UnityEngine;



	public class MonsterPumpkin : RoleObject
	{
		public MonsterPumpkin ()
		{
			rSpeed = 4f;
		}
	}
