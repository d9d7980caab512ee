/*
 * Builds hero card view-models for the UI from monsters, mercenary definitions, owned mercenaries
 * and in-combat reserve roles. Most converters start from TransformMercenary, which copies
 * definition fields and tags and reads the upgrade requirement if the player owns that mercenary.
 * They then override level, amount, isCollected and upgradeRequired for their context: the owned
 * collection, weekly activity caps, a fixed level of 15 for the PVP beta, or trial limits. Border,
 * level-background and attack-type image names are derived from rarity and attack type.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HeroCardVO {
	public int id{get;set;}
	
	public int inCombatId{get;set;}
	
	public string name{get;set;}
	
	public string headerImage{get;set;}
	
	public string borderImage{get;set;}
	
	public string levelBGImage{get;set;}
	
	public string attackTypeImage{get;set;}
	
	public int level{get;set;}
	
	public int rarity{get;set;}
	
	public int damageType{get;set;}
	
	public int hidden{get;set;}
	
	public int amount{get;set;}
	
	public RarityLevel upgradeRequired{get;set;}
	
	public bool isCollected{get; set;}
	
	public bool isSelected{get;set;}
	
	public bool isNew{get;set;}

	public bool isEntrust{get;set;}

	public bool isTag{get;set;}

	public bool summonAble{get;set;}

	public int minActorLevel{get;set;}

	public List<Tag> tags{get;set;}

	/// <summary>
	/// Of the methods here, only TransformActorMercenaryTrial sets it to false.
	/// </summary>
	public bool canUse = true;
	
	public void SetIcon(Image _img)
	{		
		UIUtils.SetSprite(_img,this.headerImage);
	}
	
	/// <summary>
	/// Image names are built from rarity and attack type; for example, rarity 3 gives
	/// hero_card_border_3 and hero_level_bg_3.
	/// </summary>
	public static HeroCardVO TransformMonster(Monster m)
	{
		return new HeroCardVO{
			id = m.id,
			name = m.name,
			headerImage = m.resource.icon,
			borderImage = string.Format("hero_card_border_{0}",(int)m.rarity),
			attackTypeImage = string.Format("icon_attack_type_{0}",(int)m.attackType),
			levelBGImage = string.Format("hero_level_bg_{0}",(int)m.rarity),
			rarity = m.rarity,
			level = m.level,
			damageType = m.damageType
		};	
	}
	
	/// <summary>
	/// Uses the combat instance id instead of the monster id.
	/// </summary>
	public static HeroCardVO TransformCombatTeamMember(CombatTeamMember member)
	{
		HeroCardVO card = TransformMonster(member.monster);
		card.id = member.instanceId;
		return card;
	}
	
	/// <summary>
	/// Level stays 0 and isCollected stays false for callers to set. A missing resource leaves
	/// headerImage null and logs an error instead of throwing.
	/// </summary>
	public static HeroCardVO TransformMercenary(Mercenary m)
	{
		HeroCardVO card = new HeroCardVO{
			id = m.id,
			name = m.name,
			borderImage = string.Format("hero_card_border_{0}",(int)m.rarity),
			attackTypeImage = string.Format("icon_attack_type_{0}",(int)m.attackType),
			levelBGImage = string.Format("hero_level_bg_{0}",(int)m.rarity),
			rarity = m.rarity,
			damageType = m.damageType,
			hidden = m.mercenaryHidden(),
			isCollected = false,
			minActorLevel = m.minActorLevel
				
				
		};

		if (m.resource != null) {
			card.headerImage = m.resource.icon;
		} else {
			Log.Error (m.name + " resource is null");
		}

		// upgradeRequired is filled only when the player owns this mercenary.
		ActorMercenary am = GameData.actor.GetActorMercenary(m.id);
		if(am != null){
			card.upgradeRequired = am.GetUpgradeRequired();
		}

		card.tags = m.tags;

		return card;
	}
	
	/// <summary>
	/// A leaner variant with no ownership lookup and no tags; m.resource must be non-null here.
	/// </summary>
	public static HeroCardVO TransformMercenary2(Mercenary m)
	{
		return new HeroCardVO{
			id = m.id,
			name = m.name,
			headerImage = m.resource.icon,
			borderImage = string.Format("hero_card_border_{0}",(int)m.rarity),
			attackTypeImage = string.Format("icon_attack_type_{0}",(int)m.attackType),
			levelBGImage = string.Format("hero_level_bg_{0}",(int)m.rarity),
			rarity = m.rarity,
			damageType = m.damageType,
			hidden = m.mercenaryHidden(),
			isCollected = false,
			minActorLevel = m.minActorLevel
		};
	}
	
	public static HeroCardVO TransformActorMercenary(ActorMercenary am)
	{		
		HeroCardVO card = TransformMercenary(am.GetMercenary());
		card.level = am.level;
		card.amount = am.amount;
		card.upgradeRequired = am.GetUpgradeRequired();
		card.isCollected = true;
		return card;
	}
	
	/// <summary>
	/// Starts from the owned level and limits it only during a weekly activity in ModeCap. If fixed
	/// is non-zero, the card shows fixed; otherwise a level at or above cap is clamped to cap.
	/// Mercenaries listed in monsterIds or fixedMonsterIds get the mode level, which is fixed if
	/// set, else cap. Example: with cap 10 and fixed 0, owned level 12 shows 10; owned level 7
	/// shows 7 unless listed, then 10.
	/// </summary>
	public static HeroCardVO TransformActorMercenaryActivity(ActorMercenary am)
	{
		HeroCardVO card = TransformMercenary(am.GetMercenary());
		card.amount = am.amount;
		card.upgradeRequired = am.GetUpgradeRequired();
		card.isCollected = true;
		card.level = am.level;
		if(ActivityWeekly.activity && ActivityWeekly.activityMode is ModeCap)
		{
			ModeCap mode = ActivityWeekly.activityMode as ModeCap;
			int level = mode.cap;
			if(mode.@fixed != 0)
			{
				level = mode.@fixed;
				if(am.level != mode.@fixed)
				{
					card.level = mode.@fixed;
					// upgradeRequired is cleared wherever the mode overrides the level.
					card.upgradeRequired = null;
				}
			}
			else if(am.level >= mode.cap)
			{
				card.level = mode.cap;
				card.upgradeRequired = null;
			}
			if(mode.monsterIds != null)
			{
				foreach(int id in mode.monsterIds)
				{
					if(am.mercenaryId != id)
					{
						continue;
					}
					card.level = level;
					card.upgradeRequired = null;
				}
				
			}
			
			if(mode.fixedMonsterIds != null)
			{
				foreach(int id in mode.fixedMonsterIds)
				{
					if(am.mercenaryId != id)
					{
						continue;
					}
					card.level = level;
					card.upgradeRequired = null;
				}
				
			}
		}

		return card;
	}

	/// <summary>
	/// For a definition the player need not own, the level is the ModeCap fixed level or cap, or
	/// the ModeLegend fixed level. Outside an activity it stays 0, and upgradeRequired is always
	/// cleared.
	/// </summary>
	public static HeroCardVO TransformActorMercenaryActivity(Mercenary am)
	{
		HeroCardVO card = TransformMercenary(am);
		if(ActivityWeekly.activity)
		{
			if(ActivityWeekly.activityMode is ModeCap)
			{
				ModeCap mode = ActivityWeekly.activityMode as ModeCap;
				card.level = mode.@fixed != 0 ? mode.@fixed : mode.cap;
			}
			else if(ActivityWeekly.activityMode is ModeLegend)
			{
				ModeLegend mode = (ModeLegend)ActivityWeekly.activityMode;
				card.level = mode.@fixed;
			}
		}
		card.upgradeRequired = null;
		card.isCollected = true;
		return card;
	}

	/// <summary>
	/// PVP beta cards show level 15 regardless of the owned level.
	/// </summary>
	public static HeroCardVO TransformActorMercenaryForPVPBate(ActorMercenary am)
	{
		HeroCardVO card = TransformMercenary(am.GetMercenary());
		card.level = 15;
		card.amount = am.amount;
		card.isCollected = true;		
		card.upgradeRequired = null;
		return card;
	}

	public static HeroCardVO TransformActorMercenaryForPVPBate(Mercenary m)
	{
		HeroCardVO card = TransformMercenary(m);
		card.level = 15;
		card.isCollected = true;		
		card.upgradeRequired = null;
		return card;
	}

	/// <summary>
	/// Sets only the level; amount stays 0 and isCollected stays false.
	/// </summary>
	public static HeroCardVO TransformActorMercenary(Mercenary am, int level)
	{		
		HeroCardVO card = TransformMercenary(am);
		card.level = level;
		return card;
	}

	/// <summary>
	/// Shows the owned level capped at the trial's level. The card is marked unusable if its rarity
	/// exceeds the trial's rarityLimit, or if its id appears in a site of this chapter whose status
	/// is 1.
	/// </summary>
	public static HeroCardVO TransformActorMercenaryTrial(ActorMercenary am, int _chapterId)
	{		
		HeroCardVO card = TransformMercenary(am.GetMercenary());
		Trial trial = DataHelper.GetTrial(_chapterId);
		if(am.level > trial.level)
		{
			card.level = trial.level;
		}
		else
		{
			card.level = am.level;
		}

		card.amount = am.amount;
		card.upgradeRequired = am.GetUpgradeRequired();
		card.isCollected = true;
		Trial thisTrial = DataHelper.GetTrial(_chapterId);
		card.canUse = true;
		if(card.rarity > thisTrial.rarityLimit)
		{
			card.canUse = false;
		}
		
		else
		{
			// The dashboard's chapters must contain an entry for _chapterId.
			ActorTrialChapterVO chapterVO = APIGame.viewModelManager.trialViewModel.dashboard.chapters[_chapterId];
			foreach(ActorTrialSiteVO siteVO in chapterVO.sites.Values)
			{
				if(siteVO.status == 1)
				{
					if(System.Array.IndexOf(siteVO.mercenaries, card.id) !=-1)
					{
						card.canUse = false;
						break;
					}
				}
			}
		}
		return card;
	}
	
	/// <summary>
	/// Level and inCombatId come from the reserve record, not from the player's roster.
	/// </summary>
	public static HeroCardVO TransformReserveRoleVO(CombatInitReserveRoleVO am)
	{
		Mercenary heroInfo = DataHelper.GetMercenary(am.prototypeId);
		HeroCardVO card = TransformMercenary2(heroInfo);
		card.level = am.level;
		card.inCombatId = am.id;
		return card;
	}
	
	public static HeroCardVO TransformReserveRoleVO(Tuple<CombatInitReserveRoleVO, bool> reserveTuple)
	{
		HeroCardVO card = TransformReserveRoleVO(reserveTuple.First);
		card.summonAble = reserveTuple.Second;
		return card;
	}
	
	/// <summary>
	/// mercenaryId must belong to an owned mercenary, since am is dereferenced directly.
	/// </summary>
	public static HeroCardVO Initialize (int mercenaryId) {
		ActorMercenary am = GameData.actor.GetActorMercenary(mercenaryId);

		HeroCardVO card = TransformActorMercenary(am);
		card.upgradeRequired = am.GetUpgradeRequired();
		
		return card;
	}

	/// <summary>
	/// Builds the card from the definition alone, at the PVP beta level of 15.
	/// </summary>
	public static HeroCardVO BetaInitialize (int mercenaryId) {
		Mercenary mercenary = DataHelper.GetMercenary(mercenaryId);

		HeroCardVO card = TransformActorMercenaryForPVPBate(mercenary);

		return card;	
	}
}
