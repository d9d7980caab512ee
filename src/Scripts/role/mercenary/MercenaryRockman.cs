/*
 * Role that changes only rSpeed, setting it to 4 instead of 2.
 */
using UnityEngine;

public class MercenaryRockman : RoleObject
{
	public MercenaryRockman ()
	{
		rSpeed = 4f;
	}
}
