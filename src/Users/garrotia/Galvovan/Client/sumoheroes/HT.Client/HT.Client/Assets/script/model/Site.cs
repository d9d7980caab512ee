using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Site value object inherits Model class.
/// </summary>
public class Site : IdName
{
    /// <summary>
    /// The chapter id.
    /// </summary>
    public int chapterId { get; set; }

    /// <summary>
    /// The sn.
    /// </summary>
    public int sn { get; set; }

    /// <summary>
    /// The site type.
    /// </summary>
    public int type { get; set; }

    /// <summary>
    /// The description.
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// The required level.
    /// </summary>
    public int requiredLevel { get; set; }

    /// <summary>
    /// The fitness cost.
    /// </summary>
    public int[] fitnessCost { get; set; }

    public int initFitnessCost { get; set; }

    /// <summary>
    /// The attacker team id.
    /// </summary>
    public int attackerTeamId { get; set; }

    /// <summary>
    /// The attacker member limit.
    /// </summary>
    public int attackerMemberLimit { get; set; }

    /// <summary>
    /// The defender team id.
    /// </summary>
    public int defenderTeamId { get; set; }

    /// <summary>
    /// The defender member limit.
    /// </summary>
    public int defenderMemberLimit { get; set; }

    /// <summary>
    /// The map id.
    /// </summary>
    public int mapId { get; set; }

    /// <summary>
    /// The challenge chance.
    /// </summary>
    public int challengeChance { get; set; }

    /// <summary>
    /// The turn limit
    /// </summary>
    public int roundLimit { get; set; }

    /// <summary>
    /// 三星的回合數限制。該值應小於、等於或者大於 `turnLimit` 均是有可能。
    /// </summary>
    /// <value>The star turn limit.</value>
    public int starRoundLimit { get; set; }

    /// <summary>
    /// The reward.
    /// </summary>
    public string reward { get; set; }

    /// <summary>
    /// mutector function check for UI displaying.
    /// </summary>
    public string[] clientCheck { get; set; }

    /// <summary>
    /// For developer mode hidden subcomponents.
    /// </summary>
    public string[] hiddenComponent { get; set; }

    /// <summary>
    /// The hint.
    /// String table ID
    /// </summary>
    public int hint { get; set; }

    /// <summary>
    /// The unlock function.
    /// </summary>
    public string unlockFunction { get; set; }

    /// <summary>
    /// This attribute does not exist in Serve
    /// </summary>
    /// <value>The music code.</value>
    public string soundOpening { get; set; }

    /// <summary>
    /// Get the siteMap of this site.
    /// </summary>
    /// <value>The site map.</value>
    public SiteMap siteMap
    {
        get { return DataHelper.GetSiteMap(mapId); }
    }

    /// <summary>
    /// Array fields arrive as delimited text and are split by FieldTransform. A null val throws at
    /// ToString. Other keys go to the base class.
    /// </summary>
    public override void SetValueForKey(string key, object val)
    {
        switch (key)
        {
            case "fitnessCost":
                this.fitnessCost = FieldTransform.IntArrayTransform(val.ToString());
                break;
            case "clientCheck":
                this.clientCheck = FieldTransform.StringArrayTransform(val.ToString());
                break;
            case "hiddenComponent":
                this.hiddenComponent = FieldTransform.StringArrayTransform(val.ToString());
                break;
            default:
                base.SetValueForKey(key, val);
                break;
        }
    }

    /// <summary>
    /// Gets the belong chapter.
    /// </summary>
    /// <returns>The belong chapter.</returns>
    public Chapter GetBelongChapter()
    {
        return DataHelper.GetChapter(chapterId);
    }

    /// <summary>
    /// Gets the previous.
    /// </summary>
    /// <returns>The previous.</returns>
    public Site GetPrevious()
    {
        // Tries sn - 1 in the same chapter first. At a chapter's first site it takes the last site
        // of the previous chapter, e.g. sn 1 in chapter 3 gives chapter 2's last site. Null before
        // the first chapter.
        var s = DataHelper.GetSite(chapterId, sn - 1);
        if (s != null) return s;
        var prevCh = GetBelongChapter().GetPrevious();
        return prevCh == null ? null : prevCh.GetLastSite();

    }

    /// <summary>
    /// Gets the next.
    /// </summary>
    /// <returns>The next.</returns>
    public Site GetNext()
    {
        // Mirrors GetPrevious: sn + 1, then the next chapter's first site, then null after the
        // last chapter.
        var s = DataHelper.GetSite(chapterId, sn + 1);
        if (s != null) return s;
        var nextCh = GetBelongChapter().GetNext();
        return nextCh == null ? null : nextCh.GetFirstSite();
    }

    public List<CheckResult> CheckOpenCondition()
    {
        // One CheckResult per clientCheck entry, in order. Only PREV_SITE_COMPLETED receives this
        // site as its argument, and every other condition is checked without it.
        var result = Utils.Map(clientCheck, checkStr =>
        {
            var cnd = DataHelper.GetCondition(checkStr);
            var isOK = (cnd.code == "PREV_SITE_COMPLETED") ? cnd.Check(this) : cnd.Check();
            return isOK ? new CheckResult(true, cnd.description) : CheckResult.FAIL(cnd.description);
        });

        return result;
    }

    public List<CombatTeamMember> GetDefenseTeamMembers()
    {
        return DataHelper.GetCombatTeamMembers(this.defenderTeamId);
    }

    /// <summary>
    /// 關卡 defenderTeam 有且僅有一隻 Boss 型怪物，該方法直接返回該 Boss
    /// </summary>
    /// <returns> 該關卡最終 Boss </returns>
    public CombatTeamMember GetBossMember()
    {
        CombatTeamMember result = null;
        var members = GetDefenseTeamMembers();
        // Returns the first boss found, or null when the team has none.
        foreach (var mem in members)
        {
            if (mem.monster.isBoss())
            {
                result = mem;
                break;
            }
        }
        return result;
    }

    public string GeBossTinyIcon()
    {
        var result = string.Empty;
        // Empty string rather than null when there is no boss.
        var boss = GetBossMember();
        if (boss != null)
        {
            result = boss.monster.GetTinyIcon();
        }

        return result;
    }

    public List<CombatTeamMember> GetAttackTeamMembers()
    {
        return DataHelper.GetCombatTeamMembers(this.attackerTeamId);
    }

    public List<Award> GetSiteAward()
    {
        return DataHelper.GetAwards(reward);
    }

    public List<SiteStepDropping> GetSiteDroppings()
    {
        return DataHelper.GetSiteDroppings(id);
    }

    public CombatInitTeamVO GetCombatAttackTeam()
    {
        CombatInitTeamVO result = CombatInitTeamVO.TransformFromCombatTeamMembers(this.GetAttackTeamMembers());
        result.id = this.attackerTeamId;
        // The display name is empty until the actor is loaded.
        result.displayName = GameData.actor == null ? string.Empty : GameData.actor.name;
        // The attacker side is never AI-driven here, while the defender side always is.
        result.useAIDecider = false;

        // Map base coordinates go through CheckInt before becoming grid coordinates.
        result.formationArea = Utils.Map(this.siteMap.attackerBase, val => new ICoord(Utils.CheckInt(val.x), Utils.CheckInt(val.y)));

        return result;
    }

    public CombatInitTeamVO GetCombatDefenseTeam()
    {
        CombatInitTeamVO result = CombatInitTeamVO.TransformFromCombatTeamMembers(this.GetDefenseTeamMembers());
        result.id = this.defenderTeamId;
        result.displayName = this.name;
        result.useAIDecider = true;

        result.formationArea = Utils.Map(this.siteMap.defenderBase, val => new ICoord(Utils.CheckInt(val.x), Utils.CheckInt(val.y)));

        return result;
    }

    public int cost(int dailyCount)
    {
        return 0;
    }
}
