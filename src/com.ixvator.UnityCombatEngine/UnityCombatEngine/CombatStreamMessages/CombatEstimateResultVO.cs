/*
 * Describes a role's stats for an estimate, pairing base values with adjusted ones and giving hp
 * and ap both before and after. Skill, tag and portrait data are looked up through DataHelper each
 * time they are read.
 */
using System.Collections.Generic;

public class CombatEstimateResultRoleVO
{

    public CombatEstimateResultRoleVO()
    {
	}

	public int prototypeId { get; set;}
	public int maxHp { get; set;}
	public int hp { get; set;}
	public int hpAfter { get; set;}
	public int maxAp { get; set;}
	public int ap { get; set; }
	public int apAfter { get; set; }
	public int dodgeBase { get; set; }
	public int dodge { get; set; }
	public int critBase { get; set; }
	public int crit { get; set; }
	public int dmgBase { get; set; }
	public int dmg { get; set; }
	public int defPhyBase { get; set; }
	public int defPhy { get; set; }
	public int defMagBase { get; set; }
	public int defMag { get; set; }
	public int skillId { get; set; }
	public Skill skill {
		get { return DataHelper.GetSkill(skillId); }
	}
	public int speedBase{ get; set; }
	public int speed{ get; set; }
	public int moveBase{ get; set; }
	public int move{ get; set; }
	public int hitBase{ get; set; }
	public int hit{ get; set; }
	public int pierceDefBase{ get; set; }
	public int pierceDef{ get; set; }
	public List<int> skills{ get; set; }
	public List<int> tags { get; set; }


	/// <summary>
	/// All four lookups run on every read. A shapeshift mercenary is used first, then a monster,
	/// then a mercenary, then a monster template. If none of them is found, a fixed default icon
	/// name is returned.
	/// </summary>
	public string HeadImage{
		get{
			Monster monsterData = DataHelper.GetMonster(prototypeId);
			Mercenary mercenaryData = DataHelper.GetMercenary(prototypeId);
			Mercenary mercenaryTransform = DataHelper.GetMercenaryShapeshift(prototypeId);
			MonsterTemplate monsterTemplate = DataHelper.GetMonsterTemplate(prototypeId);

			if (mercenaryTransform != null)
				return mercenaryTransform.resource.icon;
			else if (monsterData != null)
				return monsterData.resource.icon;			
			else if (mercenaryData != null)
				return mercenaryData.resource.icon;
			else if(monsterTemplate != null)
				return monsterTemplate.resource.icon;
			else
				return "char_yeti";
		}
	}

	/// <summary>
	/// Returns null when skills is null and an empty dictionary when it is empty. Repeated ids
	/// collapse into one entry keyed by skill id.
	/// </summary>
	public Dictionary<int, Skill> GetSkills(){
		Dictionary<int, Skill> result = new Dictionary<int, Skill> ();
		if (skills != null) {
			foreach (int id in skills) {
				Skill skill = DataHelper.GetSkill (id);
				result [skill.id] = skill;
			}

			return result;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Follows the same rules as GetSkills, applied to tags.
	/// </summary>
	public Dictionary<int, Tag> GetTags(){
		Dictionary<int, Tag> result = new Dictionary<int, Tag> ();
		if (tags != null) {
			foreach (int id in tags) {
				Tag tag = DataHelper.GetTag (id);
				result [tag.id] = tag;
			}

			return result;
		} else {
			return null;
		}
	}
}
