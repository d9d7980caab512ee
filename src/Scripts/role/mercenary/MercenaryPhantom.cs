/*
 * Role that changes only rSpeed, setting it to 6 instead of 2.
 */
using UnityEngine;

public class MercenaryPhantom : RoleObject
{
	public MercenaryPhantom ()
	{
		rSpeed = 6f;
	}
}
