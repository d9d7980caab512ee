/// <summary>
/// Result of starting a trial combat: combat id, random values and a rented mercenary.
/// </summary>
[JsonFx.Json.JsonOptIn]
public class TrialCombatStartResult
{
	public TrialCombatStartResult() {}

	public long combatId {
		get;
		set;
	}

	public float[] randomValues { 
		get;
		set; 
	}

	public StageActorMercenary rental {
		get;
		set;
	}
}
