/*
 * Property bag holding an actor id, a card id and a session string, with no logic.
 */
using System; 

public class RaidingCard{
	
    public string actorId{ get; set;}
	public int cardId{ get; set;}
	public String session{ get; set; }
}
