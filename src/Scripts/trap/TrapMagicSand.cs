/*
 * Trap that replaces the default effect asset with string.Empty.
 */
using UnityEngine;

public class TrapMagicSand : TrapObject
{
	public TrapMagicSand ()
	{
		trapEffectAssert = string.Empty;
	}
}
