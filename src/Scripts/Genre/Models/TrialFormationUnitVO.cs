/// <summary>
/// Places one mercenary at grid cell x, y in a trial formation.
/// </summary>
[JsonFx.Json.JsonOptIn]
public class TrialFormationUnitVO
{
	public TrialFormationUnitVO() {}

	public int mercenaryId {
		get;
		set;
	}

	public int x {
		get;
		set;
	}

	public int y {
		get;
		set;
	}
}
