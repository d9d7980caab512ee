/*
 * Monster that changes only rSpeed, setting it to 4 instead of 2.
 */
using UnityEngine;



	public class MonsterChestmonster : RoleObject
	{
		public MonsterChestmonster ()
		{
			rSpeed = 4f;
		}
	}
