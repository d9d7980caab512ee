/*
 * JSON "chest" fills a private property. The public chest getter, when first needed, attaches the
 * matching chest definition from actorEvent.pvpEvent.chests by chestCode, modifying the
 * deserialized object.
 */
using System.Linq;
using FullSerializer;

public class OpenPvpEventChestResultVO : Model
{
	[fsProperty("chest")]
	private ActorChest chestFromJson { get; set; }

	public ActorPvpEventVO actorEvent { get; set; }
	public ActorChest chest
	{
	    get
	    {
	        if (chestFromJson == null)
	        {
	            return null;
	        }

	        // If no code matches, chest stays null and the search repeats on each read.
	        if (chestFromJson.chest == null)
	        {
                var myChests = actorEvent.pvpEvent.chests.Values;
                chestFromJson.chest = myChests.FirstOrDefault(val => val.code == chestFromJson.chestCode);
	        }

            return chestFromJson;
        }
	}
}
