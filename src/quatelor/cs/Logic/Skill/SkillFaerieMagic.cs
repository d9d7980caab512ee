/*
 * Casts one of three magics chosen by skillData.magicType; any other value plays neither caster
 * nor hit effects. After the black cover, the caster clip and a caster effect for the type play.
 * On the attack-effect frame, fire and ice put one effect on the target, while lightning chains
 * from the attacker through every skill taker in list order. Lightning passes each role id to hurt
 * and strike so hits land per target; the other types use role id 0.
 */
using System;
using System.Collections.Generic;

public class SkillFaerieMagic : SkillProcess
{
    private const string MAGICTYPE_FIRE = "fire";
    private const string MAGICTYPE_ICE = "ice";
    private const string MAGICTYPE_LIGHTNING = "lightning";

    public SkillFaerieMagic()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
    }

    public override void CoverBlackEffectEnd()
    {
        this.PlaySkillAction();
        PlaySkillEffect();
    }

    private void PlaySkillEffect()
    {
        if (MAGICTYPE_FIRE.Equals(skillData.magicType))
        {
            combatDelegate.CreateSkillEffect("faeriedragon_skill_fire", attack, this);
        }
        else if (MAGICTYPE_ICE.Equals(skillData.magicType))
        {
            combatDelegate.CreateSkillEffect("faeriedragon_skill_ice", attack, this);
        }
        else if (MAGICTYPE_LIGHTNING.Equals(skillData.magicType))
        {
            combatDelegate.CreateSkillEffect("faeriedragon_skill_lightning", attack, this);
        }
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        if (MAGICTYPE_FIRE.Equals(skillData.magicType))
        {
            SetActionCount(1, "创建打击特效");
            combatDelegate.CreateSkillEffect("faeriedragon_skill_effect_fire", target, this);
        }
        else if (MAGICTYPE_ICE.Equals(skillData.magicType))
        {
            SetActionCount(1, "创建打击特效");
            combatDelegate.CreateSkillEffect("faeriedragon_skill_effect_ice", target, this);
        }
        else if (MAGICTYPE_LIGHTNING.Equals(skillData.magicType))
        {
            // One action covers the whole chain and is closed in OnLineEffectReachEnd.
            SetActionCount(1, "闪电链");
            List<int> roleIds = new List<int>();
            for (int i = 0; i < effectTakers.Count; i++)
            {
                if (effectTakers[i].skillTaker)
                {
                    roleIds.Add(effectTakers[i].takerId);
                }
            }
            // The 0.33 seconds are shared among the chained targets; with three takers, each hop
            // gets 0.11 seconds.
            float duration = 0.33f;
            combatDelegate.CreateLightning(attack, attack, roleIds, "skillpoint", "middle_center_point", duration / roleIds.Count, this, EmissionBaseType.lighting);
        }
    }

    public override void OnLineEffectReachEnd(object param = null)
    {
        SetActionCount(-1, "闪电运行完毕");
        // Strikes with role id 0 once the chain has reached its last target.
        OnSkillStrikeEvent(0);
    }

    public override void OnLineEffectReachTarget(object param = null)
    {
        SetActionCount(1, "创建打击特效");
        // param is the id of the role the chain just reached; a hurt effect is made for each taker
        // entry with that id.
        int roleId = Convert.ToInt32(param);
        foreach (SkillEffData effData in this.effectTakers)
        {
            if (effData.takerId == roleId)
            {
                CreateAttackSfxByTarget("faeriedragon_skill_lightning_hurt", effData);
            }
        }
    }

    public override void OnEffectHurtEvent(int roleId = 0)
    {
        if (MAGICTYPE_LIGHTNING.Equals(skillData.magicType))
        {
            OnSkillHurtEvent(roleId);
        }
        else
        {
            OnSkillHurtEvent(0);
        }
    }

    public override void OnEffectStrikeEvent(int roleId = 0)
    {
        if (MAGICTYPE_LIGHTNING.Equals(skillData.magicType))
        {
            OnSkillStrikeEvent(roleId);
        }
        else
        {
            OnSkillStrikeEvent(0);
        }
    }
}
