/*
 * Builds the starting stats of a combat role from game data: a mercenary with actor progress, a
 * plain mercenary at a given level, or a monster. Each conversion writes its fields onto this
 * instance and returns it, so calls can be chained. CombatInitRoleVO overrides the mercenary
 * conversions to add a position. Skills and tags go through Utils.Map with the skill and tag
 * transform functions.
 */
using System.Collections.Generic;

public class CombatInitReserveRoleVO
{

    public int id;
    public int roleType;
    public int prototypeId;
    public int level;
    public int rarity;
    public int dmgType;
    public int hp;
    public int ap;
    public int maxHp;
    public int dmg;
    public int defPhy;
    public int defMag;
    public int speed;
    public int move;
    public int apInit;
    public int crit;
    public int dodge;
    public int hit;
    public int pierceDef;
    public List<CombatInitSkillVO> skills;
    public List<CombatInitTagVO> tags;

    public bool backToBack;

    public CombatInitReserveRoleVO()
    {
    }

    /// <summary>
    /// When the actor is a StageActorMercenary, its current hp and ap are used. Otherwise hp starts
    /// at the level's full hp and ap at 0. maxHp always comes from the level, so a stage actor can
    /// start below full health.
    /// </summary>
    public virtual CombatInitReserveRoleVO TransformFromActorMercenary(ActorMercenary am)
    {
        Mercenary mercenaryData = am.GetMercenary();
        MercenaryLevel mercenaryLevel = am.GetLevel();

        if (am is StageActorMercenary)
        {
            StageActorMercenary sam = am as StageActorMercenary;
            hp = sam.hp;
            ap = sam.ap;
        }
        else
        {
            hp = mercenaryLevel.hp;
            ap = 0;
        }

        // This conversion always uses the 1000000 offset, so mercenary id 42 becomes 1000042.
        id = 1000000 + mercenaryData.id;
        prototypeId = mercenaryData.id;
        roleType = CombatConstant.COMBAT_ROLE_TYPE_MERCENARY;
        level = am.level;
        rarity = mercenaryData.rarity;
        dmgType = mercenaryData.damageType;
        maxHp = mercenaryLevel.hp;
        apInit = mercenaryLevel.apInit;
        dmg = mercenaryLevel.dmg;
        defPhy = mercenaryLevel.defPhy;
        defMag = mercenaryLevel.defMag;
        speed = mercenaryLevel.speed;
        move = mercenaryLevel.move;
        crit = mercenaryLevel.crit;
        dodge = mercenaryLevel.dodge;
        hit = mercenaryLevel.hit;
        pierceDef = mercenaryLevel.pierceDef;
        skills = Utils.Map(mercenaryLevel.skills, CombatInitSkillVO.TransformFromSkill);
        tags = Utils.Map(mercenaryData.tags, CombatInitTagVO.TransformFromTag);
        return this;
    }

    public virtual CombatInitReserveRoleVO TransformFromMercenary(Mercenary mercenary, MercenaryLevel mercenaryLevel, bool isAttacker)
    {
        // Attackers get a 1000000 offset and defenders 2000000, so mercenary 42 becomes 1000042 or
        // 2000042 and the same mercenary gets different ids on the two sides.
        id = isAttacker ? 1000000 + mercenary.id : 2000000 + mercenary.id;
        prototypeId = mercenary.id;
        roleType = CombatConstant.COMBAT_ROLE_TYPE_MERCENARY;
        level = mercenaryLevel.level;
        rarity = mercenary.rarity;
        dmgType = mercenary.damageType;
        maxHp = mercenaryLevel.hp;
        apInit = mercenaryLevel.apInit;
        dmg = mercenaryLevel.dmg;
        defPhy = mercenaryLevel.defPhy;
        defMag = mercenaryLevel.defMag;
        speed = mercenaryLevel.speed;
        move = mercenaryLevel.move;
        crit = mercenaryLevel.crit;
        dodge = mercenaryLevel.dodge;
        hit = mercenaryLevel.hit;
        pierceDef = mercenaryLevel.pierceDef;
        hp = mercenaryLevel.hp;
        ap = 0;
        skills = Utils.Map(mercenaryLevel.skills, CombatInitSkillVO.TransformFromSkill);
        tags = Utils.Map(mercenary.tags, CombatInitTagVO.TransformFromTag);
        return this;
    }

	/// <summary>
	/// id is not set here, and callers such as CombatInitRoleVO.TransformFromCombatTeamMember
	/// assign it afterwards. hp starts equal to maxHp and ap starts at 0.
	/// </summary>
	public virtual CombatInitReserveRoleVO TransformFromMonster(Monster monster)
    {
        prototypeId = monster.id;
        roleType = monster.roleType;
        level = monster.level;
        rarity = monster.rarity;
        dmgType = monster.damageType;
        hp = monster.hp;
        maxHp = monster.hp;
        ap = 0;
        apInit = monster.apInit;
        dmg = monster.dmg;
        defPhy = monster.defPhy;
        defMag = monster.defMag;
        speed = monster.speed;
        move = monster.move;
        crit = monster.crit;
        dodge = monster.dodge;
        hit = monster.hit;
        pierceDef = monster.pierceDef;
        skills = Utils.Map(monster.skills, CombatInitSkillVO.TransformFromSkill);
        tags = Utils.Map(monster.tags, CombatInitTagVO.TransformFromTag);
        return this;
    }
}
