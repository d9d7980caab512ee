/*
 * Role that keeps every default except rSpeed, which it sets to 4.
 */
using UnityEngine;

public class MercenaryEnt : RoleObject
{
	public MercenaryEnt ()
	{
		rSpeed = 4f;
	}
}
