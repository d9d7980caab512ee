/*
 * Role that keeps every default except needDirection, which it switches off.
 */
using UnityEngine;

public class MonsterTemplateArctictotem : RoleObject
{
	public MonsterTemplateArctictotem ()
	{
		needDirection=false;
	}
}
