/*
 * Describes one endless-mode chapter entry by chapter, site and boss list, and turns it into a
 * defending combat team. Bosses are pairs of an id and a monster id. GetDefenseTeam places the
 * first boss on the site's first defender position and lists the rest as reserves.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorEndlessChapter
{
    public int chapterId { get; set; }
    public int siteId { get; set; }
    public IdValue<int, int>[] bosses { get; set; }

    public Chapter chapter
    {
        get { return DataHelper.GetChapter(chapterId); }
    }

    public List<Monster> GetBosses()
    {
        // Uses each pair's value as a monster id; the pair's own id is not used here.
        return Utils.Map(bosses, val => DataHelper.GetMonster(val.value));
    }

    public ActorChapter actorChapter
    {
        // Null when the chapter id is unknown; otherwise found by the chapter's type and sn in the
        // loaded actor.
        get { return chapter == null ? null : GameData.actor.GetActorChapter(chapter.type, chapter.sn); }
    }

    public Site GetSite()
    {
        return DataHelper.GetSite(siteId);
    }

    public CombatInitTeamVO GetDefenseTeam()
    {
        Site site = GetSite();
        
        List<CombatInitRoleVO> monsters = new List<CombatInitRoleVO> {};
        List<CombatInitReserveRoleVO> reserveMonsters = new List<CombatInitReserveRoleVO>{};

        var monster = Utils.First(bosses); // the first entry is the boss
        Monster prototype_0 = DataHelper.GetMonster(monster.value);
        Vector2 defenderPos = Utils.First(site.siteMap.defenderBase);//continent map might have more than 1 positions, we'll take the first one here
        var monsterInfo = new CombatInitRoleVO().TransformFromMonster(prototype_0) as CombatInitRoleVO;
        monsterInfo.id = monster.id;
        monsterInfo.x = Utils.CheckInt(defenderPos.x);
        monsterInfo.y = Utils.CheckInt(defenderPos.y);
        monsters.Add(monsterInfo);

        // Starts at 1 because index 0 is already the active member, so three bosses yield one
        // active member and two reserves.
        for(int i=1;i<bosses.Length;i++){
            monster = bosses[i];
            Monster prototype = DataHelper.GetMonster(monster.value);
            var monsterReserveInfo = new CombatInitReserveRoleVO().TransformFromMonster(prototype);
            monsterReserveInfo.id = monster.id;
            reserveMonsters.Add(monsterReserveInfo);
        }

        // The formation area covers every defender base position, while only the first position is
        // used for the active boss.
        return new CombatInitTeamVO() {
            id = CombatConstant.COMBAT_TEAM_TYPE_DEFENSE,
            displayName = site.name,
            useAIDecider = true,
            members = monsters,
            reserveMembers = reserveMonsters,
            maxMember = site.defenderMemberLimit,
            formationArea = Utils.Map(site.siteMap.defenderBase, val => new ICoord(Utils.CheckInt(val.x), Utils.CheckInt(val.y)))
        };
    }
}
