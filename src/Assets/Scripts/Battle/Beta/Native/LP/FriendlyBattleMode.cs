/*
 * Holds the display data for one friendly-battle mode: subtype, name, icon, rule description and
 * the activity id it launches with.
 */
using UnityEngine;

public class FriendlyBattleMode {

	public int subtype {get; set;}
	public string name {get; set;}
	public string icon {get; set;}
	public string description {get; set;}
	public string activityId {get; set;}

	public FriendlyBattleMode()
	{
		
	}

	/// <summary>
	/// Subtypes 2 and 1 get fixed localized texts and icon names; any other subtype leaves every
	/// property at its default, including subtype, which stays 0.
	/// </summary>
	public FriendlyBattleMode(int subtype,string activityId)
	{
		if(subtype == 2)
		{
			this.subtype = subtype;
			this.activityId = activityId;
			this.name = APIGame.LOC_TEXT("FRIENDLY_BATTLE_MODE_001");
			this.icon = "icon_friendly_battle_001";
			this.description = APIGame.LOC_TEXT_N("RULES_FRIENDLY_BATTLE_001");
		}
		else if (subtype == 1)
		{
			this.subtype = subtype;
			this.activityId = activityId;
			this.name = APIGame.LOC_TEXT("FRIENDLY_BATTLE_MODE_002");
			this.icon = "icon_friendly_battle_002";
			this.description = APIGame.LOC_TEXT_N("RULES_FRIENDLY_BATTLE_002");
		}

	}

	public FriendlyBattleMode(PvpEventVO pvpEvent,string activityId)
	{
		// Event-based modes are always subtype 3, and a missing rules text becomes an empty
		// string.
		this.subtype = 3;
		this.activityId = activityId;
		this.name = pvpEvent.name;
		this.icon = pvpEvent.resource.icon;
		this.description = pvpEvent.friendlyBattleRules == null ? string.Empty : pvpEvent.friendlyBattleRules;
	}
}
