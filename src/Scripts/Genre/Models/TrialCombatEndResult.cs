/// <summary>
/// Result of ending a trial combat: daily challenge count, bonus chance, updated chapter and an
/// optional chest.
/// </summary>
[JsonFx.Json.JsonOptIn]
public class TrialCombatEndResult
{
	public TrialCombatEndResult() {}

	public int dailyChallengeCount {
		get;
		set;
	}

	public int bonusChance {
		get;
		set;
	}

	public ActorTrialChapterVO chapter {
		get;
		set;
	}

	public ActorChest chest { 
		get;
		set; 
	}
}
