/*
 * Runs the cover effect first. The point frame then builds one lightning chain from the caster
 * through every skill taker. Each time the chain reaches a target, that taker gets the skill hurt
 * effect. When the chain ends, the action count drops and the strike fires.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SkillChainLightning : SkillProcess
{
    public SkillChainLightning()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        CoverBlackEffect();
    }

    public override void OnFrameEventPoint(object sPoint = null)
    {
        base.OnFrameEventPoint(sPoint);

        List<int> takers = new List<int>();
        for (int i = 0; i < effectTakers.Count; i++)
        {
            if (effectTakers[i].skillTaker)
            {
                takers.Add(effectTakers[i].takerId);
            }
        }

        //闪电链时间
        float time = 0.33f;
        // The frame parameter may override the total chain time. It is parsed with the invariant
        // culture so that a decimal point reads the same in every locale.
        if (sPoint != null && !Convert.ToString(sPoint).Equals(string.Empty))
        {
            time = Convert.ToSingle(sPoint, System.Globalization.CultureInfo.InvariantCulture);
        }

        SetActionCount(1, "闪电链");
        // The total time is split evenly per hop, for example 0.33 seconds over 3 takers gives
        // 0.11 seconds each.
        combatDelegate.CreateLightning(attack, attack, takers,"skillpoint", "middle_center_point", (time / takers.Count), this, EmissionBaseType.lighting);
    }


    public override void OnLineEffectReachEnd(object param = null)
    {
        SetActionCount(-1, "弓箭运行完毕");
        //极个别特效Line和Reach相差帧数极少是伤血特效错误
        OnSkillStrikeEvent();
    }

    public override void OnLineEffectReachTarget(object param = null)
    {
        int targetId = Convert.ToInt32(param);
        foreach (SkillEffData effData in effectTakers)
        {
            if (effData.takerId == targetId)
            {
                CreateAttackSfxByTarget(attackRole.skillHurtEffectName, effData);
            }
        }
    }

    /// <summary>
    /// Overridden with an empty body, so effect-end events do nothing here.
    /// </summary>
    public override void OnEffectEndEvent(int roleId = 0)
    {
    }
}
