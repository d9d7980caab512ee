/*
 * Trap whose constructor changes nothing, so all TrapObject defaults apply.
 */
using UnityEngine;

public class TrapPoisonFog : TrapObject
{
	public TrapPoisonFog ()
	{
	}	
}
