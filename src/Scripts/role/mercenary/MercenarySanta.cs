/*
 * Role that changes only rSpeed, setting it to 4 instead of 2.
 */
using UnityEngine;

public class MercenarySanta : RoleObject
{
	public MercenarySanta ()
	{
		rSpeed = 4f;
	}
}
