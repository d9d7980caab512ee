/*
 * Monster that changes only rSpeed, setting it to 2.5 instead of 2.
 */
using UnityEngine;

public class MonsterSkeleton : RoleObject
{
	public MonsterSkeleton ()
	{
		rSpeed = 2.5f;
	}
}
