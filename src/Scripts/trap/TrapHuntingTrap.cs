/*
 * Trap whose constructor changes nothing, so all TrapObject defaults apply.
 */
using UnityEngine;

public class TrapHuntingTrap : TrapObject
{
	public TrapHuntingTrap ()
	{
		
	}	
}
