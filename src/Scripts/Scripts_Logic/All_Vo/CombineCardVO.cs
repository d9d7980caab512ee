/*
 * Property bag holding an actor id, material ids, a formula id and a session, with no logic.
 */
using System.Collections.Generic;

public class CombineCard{
	
    public string actorId{ get; set;}
	public List<int> materialIds{get;set;}
	public int formulaId{ get; set;}
	public string session{ get; set; }
}
