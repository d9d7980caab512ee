
/// <summary>
/// Stage copy of an ActorMercenary that adds battle hp, ap and a played flag.
/// </summary>
[JsonFx.Json.JsonOptIn]
public class StageActorMercenary : ActorMercenary
{
	public StageActorMercenary() {}

	public int hp { get; set; }
	public int ap{ get; set; }
	public bool played { get; set; }

	public static StageActorMercenary TransformFromActorMercenary(ActorMercenary am)
	{
		StageActorMercenary sam = new StageActorMercenary {
			actorId = am.actorId,
			mercenaryId = am.mercenaryId,
			level = am.level,
			amount = am.amount
		};

		// HP starts at the full value for the copied level, AP starts at zero, and the unit is
		// marked as not yet played.
		sam.hp = am.GetLevel ().hp;
		sam.ap = 0;
		sam.played = false;

		return sam;
	}
}
