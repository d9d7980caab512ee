/*
 * Gathers what a formation screen needs before a battle: the site, whether the player arranges
 * attack or defense, unit lists for each side, an optional rival, disabled units, the action
 * button and a combat type. Each static factory fills only the fields its entry point has and
 * leaves the rest at their defaults: null lists and rival, Attack, Start and combat type 0.
 * Private helpers turn source data into FormationUnit lists, returning null for null input and
 * skipping null list entries. Sources are team members, stored form units, JSON maps of grid
 * position to mercenary id, and PVP team records. SortDefenseForm then orders the defense list.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormationVO{

	/// <summary>
	/// Attack is 0, so a FormationVO whose factory does not set formationType reads as Attack.
	/// </summary>
	public enum FormType  
	{ 
		Attack = 0,
		Defense = 1
	} 

	/// <summary>
	/// Start is 0, the value buttonType keeps when a factory does not set it.
	/// </summary>
	public enum ButtonType
	{
		Start = 0,
		Save = 1
	}


	public int siteId{get; set;}

	public int chapterId{get; set;}

	public FormationVO.FormType formationType{get; set;}

	public List<FormationUnit> attackForm{get; set;}

	public List<FormationUnit> defenseForm{get; set;}

	public RivalVO rivalVo{get; set;}

	/// <summary>
	/// Keyed by int with a flag per key; of the factories here, only the RaceActorVO ladder factory
	/// fills it.
	/// </summary>
	public Dictionary<int, bool> disabledUnits{get; set;}

	public FormationVO.ButtonType buttonType{get; set;}

	/// <summary>
	/// Of the factories here, only the friendly-battle factory and the two ladder factories that
	/// take combatType set it; the others leave it 0.
	/// </summary>
	public int combatType{get; set;}

	public PvpActivityBean friendlyBattleActivity{ get; set; }

	/// <summary>
	/// activity must not be null because its siteId is read. The combat type is fixed to the
	/// friendly-duel constant, and no unit lists are built.
	/// </summary>
	public static FormationVO InitializeFriendlyBattleFormation(PvpActivityBean activity, FormType type = FormType.Attack, ButtonType btnType = ButtonType.Start)
	{
		FormationVO formationVO = new FormationVO();
		formationVO.combatType = CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL;
		formationVO.friendlyBattleActivity = activity;
		formationVO.siteId = activity.siteId;
		formationVO.formationType = type;
		formationVO.buttonType = btnType;
		
		return formationVO;
	}

	public static FormationVO InitializeLadderFormation(int combatType, int siteId, RaceActorVO raceActorVo, Dictionary<int, bool> disabledUNits, FormType type, ButtonType btnType = ButtonType.Start)
	{
		FormationVO formationVO = new FormationVO();
		formationVO.combatType = combatType;
		formationVO.siteId = siteId;
		formationVO.formationType = type;
		// RivalVO.Initialize returns null for a null raceActorVo, so rivalVo can be null here.
		formationVO.rivalVo = RivalVO.Initialize(raceActorVo);
		formationVO.disabledUnits = disabledUNits;
		formationVO.buttonType = btnType;

		return formationVO;
	}

	/// <summary>
	/// formationstr is JSON mapping grid positions to mercenary ids; units are built from the
	/// player's own mercenaries and stored as the attack form.
	/// </summary>
	public static FormationVO InitializeLadderFormation(int combatType, int siteId, string formationstr, FormType type)
	{
		Dictionary<Vector2, int> units = JSON.Decode<Dictionary<Vector2, int>>(formationstr);
		FormationVO formationVO = new FormationVO();
		formationVO.combatType = combatType;
		formationVO.siteId = siteId;
		formationVO.formationType = type;
		formationVO.attackForm = InitializeUnits(units);

		return formationVO;
	}

	/// <summary>
	/// Uses the same decoding as the ladder overload, but units come from the static mercenary
	/// definitions via FormationUnit.InitializeBeta, and combatType stays 0.
	/// </summary>
	public static FormationVO InitializeLadderBetaFormation(int siteId, string formationstr, FormType type)
	{
		Dictionary<Vector2, int> units = JSON.Decode<Dictionary<Vector2, int>>(formationstr);
		FormationVO formationVO = new FormationVO();
		formationVO.siteId = siteId;
		formationVO.formationType = type;
		formationVO.attackForm = InitializeBetaUnits(units);
		return formationVO;
	}

	/// <summary>
	/// Works like the beta factory but builds units through FormationUnit.InitializeActivity.
	/// </summary>
	public static FormationVO InitializeLadderActivityFormation(int siteId, string formationstr, FormType type)
	{
		Dictionary<Vector2, int> units = JSON.Decode<Dictionary<Vector2, int>>(formationstr);
		FormationVO formationVO = new FormationVO();
		formationVO.siteId = siteId;
		formationVO.formationType = type;
		formationVO.attackForm = InitializeActivityUnits(units);
		return formationVO;
	}

	public static FormationVO InitializeDefenseFormation(int siteId, ActorArenaInfo arenaInfo, FormType type)
	{
		List<CombatFormUnit> units = arenaInfo.combatForm.form;
		FormationVO formationVO = new FormationVO();
		formationVO.siteId = siteId;
		formationVO.formationType = type;
		// The rival is built from the arena form's actor, with arenaInfo.currentRanking as its
		// ranking.
		formationVO.rivalVo = RivalVO.Initialize(arenaInfo.combatForm.actorInfo, arenaInfo.currentRanking);
		formationVO.defenseForm = InitializeUnits(units);

		return formationVO;
	}

	/// <summary>
	/// Unit levels come from the team record itself; InitializeUnits(CombatInitPvpTeamVO) assigns
	/// the positions.
	/// </summary>
	public static FormationVO InitializeDefenseFormation(int siteId, CombatInitPvpTeamVO teamVo, FormType type, ButtonType btnType = ButtonType.Start)
	{
		FormationVO formationVO = new FormationVO();
		formationVO.siteId = siteId;
		formationVO.formationType = type;
		formationVO.defenseForm = InitializeUnits(teamVo);
		formationVO.buttonType = btnType;
		return formationVO;
	}

	/// <summary>
	/// Unlike InitializeUnits(List&lt;CombatFormUnit&gt;), each unit is resolved against the
	/// player's own mercenary with that id, and its integer grid coordinates are cast to floats.
	/// </summary>
	public static FormationVO InitializeSelfDefenseFormation(int siteId, List<CombatFormUnit> units, FormType type, ButtonType btnType = ButtonType.Start)
	{
		FormationVO formationVO = new FormationVO();
		formationVO.siteId = siteId;
		formationVO.formationType = type;
		formationVO.defenseForm = InitializeSelfUnits(units);
		formationVO.buttonType = btnType;
		return formationVO;
	}

	public static FormationVO InitializeDefenseFormation(int siteId, RivalVO rivalVo, List<CombatFormUnit> units, FormType type)
	{
		FormationVO formationVO = new FormationVO();
		formationVO.siteId = siteId;
		formationVO.formationType = type;
		formationVO.rivalVo = rivalVo;
		formationVO.defenseForm = InitializeUnits(units);

		return formationVO;
	}

	/// <summary>
	/// Sets only siteId and defenseForm; formationType stays at its default, Attack.
	/// </summary>
	public static FormationVO InitializeDefenseFormation(int siteId, List<CombatTeamMember> members)
	{
		FormationVO formationVO = new FormationVO();
		formationVO.siteId = siteId;
		formationVO.defenseForm = InitializeUnits(members);
		return formationVO;
	}
	
	/// <summary>
	/// Returns null, not an empty list, for a null input; null members are skipped.
	/// </summary>
	static List<FormationUnit> InitializeUnits(List<CombatTeamMember> members)
	{
		if(members == null)
		{
			return null;
		}
		
		List<FormationUnit> formation = new List<FormationUnit>();
		
		foreach(CombatTeamMember member in members)
		{
			if(member == null)
				continue;
			
			FormationUnit card = FormationUnit.Initialize(member);
			
			formation.Add(card);
		}
		
		return formation;
	}

	static List<FormationUnit> InitializeUnits(List<CombatFormUnit> units)
	{
		if(units == null)
		{
			return null;
		}

		List<FormationUnit> formation = new List<FormationUnit>();
		
		foreach(CombatFormUnit unit in units)
		{
			if(unit == null)
				continue;
			
			FormationUnit card = FormationUnit.Initialize(unit);
			
			formation.Add(card);
		}

		return formation;
	}

	/// <summary>
	/// Each key is a grid position and each value a mercenary id, looked up among the player's own
	/// mercenaries; units follow the dictionary's enumeration order.
	/// </summary>
	static List<FormationUnit> InitializeUnits(Dictionary<Vector2, int> units)
	{
		if(units == null){
			return null;
		}
		List<FormationUnit> formation = new List<FormationUnit>();

		foreach (KeyValuePair<Vector2, int> kvp in units)
		{
			Vector2 positionVector = kvp.Key;
			int mercenaryId = kvp.Value;
			ActorMercenary actorMercenary = GameData.actor.GetActorMercenary(mercenaryId);
			FormationUnit card = FormationUnit.Initialize(actorMercenary, positionVector.x, positionVector.y);
			
			formation.Add(card);
		}
		
		return formation;
	}

	static List<FormationUnit> InitializeBetaUnits(Dictionary<Vector2, int> units){
		if(units == null){
			return null;
		}
		List<FormationUnit> formation = new List<FormationUnit>();
		
		foreach (KeyValuePair<Vector2, int> kvp in units)
		{
			Vector2 positionVector = kvp.Key;
			int mercenaryId = kvp.Value;
			Mercenary mercenary = DataHelper.GetMercenary(mercenaryId);
			FormationUnit card = FormationUnit.InitializeBeta(mercenary, positionVector.x, positionVector.y);
			
			formation.Add(card);
		}
		
		return formation;
	}

	static List<FormationUnit> InitializeActivityUnits(Dictionary<Vector2, int> units){
		if(units == null){
			return null;
		}
		List<FormationUnit> formation = new List<FormationUnit>();
		
		foreach (KeyValuePair<Vector2, int> kvp in units)
		{
			Vector2 positionVector = kvp.Key;
			int mercenaryId = kvp.Value;
			Mercenary mercenary = DataHelper.GetMercenary(mercenaryId);
			FormationUnit card = FormationUnit.InitializeActivity(mercenary, positionVector.x, positionVector.y);
			
			formation.Add(card);
		}
		return formation;
	}

	static List<FormationUnit> InitializeSelfUnits(List<CombatFormUnit> units)
	{
		if (units == null)
		{
			return null;
		}

		List<FormationUnit> formation = new List<FormationUnit>();
		
		foreach (CombatFormUnit unit in units)
		{
			if (unit == null)
				continue;

			ActorMercenary mercenary = GameData.actor.GetActorMercenary(unit.mercenaryId);

			FormationUnit card = FormationUnit.Initialize(mercenary, (float)unit.x, (float)unit.y);
			
			formation.Add(card);
		}
		
		return formation;

	}

	/// <summary>
	/// Builds units in two passes. The first pass creates one card per non-null member at that
	/// member's level. The second pass reads positions from formation, a ';'-separated list of
	/// 'id|x|y' entries. For example, '101|2|3;205|0|1' puts the card whose unit id is 101 at (2,
	/// 3) and the card for 205 at (0, 1).
	/// </summary>
	static List<FormationUnit> InitializeUnits(CombatInitPvpTeamVO pvpTeamVO)
	{
		if(pvpTeamVO == null)
		{
			return null;
		}
		
		List<FormationUnit> formation = new List<FormationUnit>();
		
		foreach(CombatInitPvpMercenaryVO member in pvpTeamVO.members)
		{
			if(member == null)
				continue;
			
			int prototypeId = member.prototypeId;

			int level = member.level;

			Mercenary mercenary = DataHelper.GetMercenary(member.prototypeId);

			FormationUnit card = FormationUnit.Initialize(mercenary, level);
			
			formation.Add(card);
		}
		
		// Every segment must hold three integers; an empty or short segment makes Convert.ToInt32
		// or the indexing throw.
		string[] members = pvpTeamVO.formation.Split(';');
		
		foreach(string strmember in members)
		{
			string[] pxy = strmember.Split('|');
			
			// Find returns the first match, so with duplicate ids only the first card gets the
			// position; cards named in no entry keep their default position.
			FormationUnit card = formation.Find(delegate(FormationUnit fu) 
			                                    { 	
				return fu.unit.id == System.Convert.ToInt32(pxy[0]);
			});
			
			if(card != null)
				card.position = new Vector2(System.Convert.ToInt32(pxy[1]), System.Convert.ToInt32(pxy[2]));
		}
		
		return formation;
	}

	/// <summary>
	/// Uses the same two-pass build, but each card's level is the player's owned level for that
	/// prototype, or 1 when the player does not own it.
	/// </summary>
	public static List<FormationUnit> InitializeUnits2(CombatInitPvpTeamVO pvpTeamVO)
	{
		if(pvpTeamVO == null)
		{
			return null;
		}
		
		List<FormationUnit> formation = new List<FormationUnit>();
		
		foreach(CombatInitPvpMercenaryVO member in pvpTeamVO.members)
		{
			if(member == null)
				continue;
			
			int prototypeId = member.prototypeId;

			ActorMercenary hero = GameData.actor.GetActorMercenary(member.prototypeId);

			int level = hero == null ? 1 : hero.level;

			Mercenary mercenary = DataHelper.GetMercenary(member.prototypeId);

			FormationUnit card = FormationUnit.Initialize(mercenary, level);
			
			formation.Add(card);
		}
		
		string[] members = pvpTeamVO.formation.Split(';');
		
		foreach(string strmember in members)
		{
			string[] pxy = strmember.Split('|');
			
			FormationUnit card = formation.Find(delegate(FormationUnit fu) 
			                                    { 	
				return fu.unit.id == System.Convert.ToInt32(pxy[0]);
			});
			
			if(card != null)
				card.position = new Vector2(System.Convert.ToInt32(pxy[1]), System.Convert.ToInt32(pxy[2]));
		}
		
		return formation;
	}

	/// <summary>
	/// Backing field for IsRandomDeck; it is false until set.
	/// </summary>
	private bool bRandomDeck = false;
	public bool IsRandomDeck
	{
		get{ return bRandomDeck; }
		set{ bRandomDeck = value; }
	}
	
	/// <summary>
	/// Comparison for List.Sort: ascending by y and, within the same y, descending by x.
	/// Differences are truncated to int, so y values less than 1 apart count as equal. Example: a
	/// at (3, 1) and b at (5, 1) give -(int)(-2) = 2, which places b first.
	/// </summary>
	public int SortUnits(FormationUnit a, FormationUnit b)
	{

		if((int)(a.position.y - b.position.y)== 0)
		{
			return -(int)(a.position.x - b.position.x);
		}
		else
		{
			return (int)(a.position.y - b.position.y);
		}
	}

	/// <summary>
	/// Sorts defenseForm in place. defenseForm must be non-null, so call this only after a factory
	/// that fills it.
	/// </summary>
	public void SortDefenseForm()
	{
		defenseForm.Sort(SortUnits);
	}
}
