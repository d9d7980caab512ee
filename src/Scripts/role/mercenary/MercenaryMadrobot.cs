/*
 * Role that changes only rSpeed, setting it to 5 instead of 2.
 */
using UnityEngine;

public class MercenaryMadrobot : RoleObject
{
	public MercenaryMadrobot ()
	{
		rSpeed = 5f;
	}
}
