/*
 * Monster that changes only rSpeed, setting it to 4 instead of 2.
 */
using UnityEngine;



	public class MonsterBat : RoleObject
	{
		public MonsterBat ()
		{			
			rSpeed = 4f;
		}
	}
