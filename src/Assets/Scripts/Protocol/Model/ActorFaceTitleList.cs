/*
 * Lists unlocked ids plainly and locked ones as an integer-keyed string map.
 */
using System.Collections.Generic;

public class ActorFaceTitleList
{
	public List<int> unlocked { get; set; }
	public IntJsonMap<string> locked { get; set; }
}
