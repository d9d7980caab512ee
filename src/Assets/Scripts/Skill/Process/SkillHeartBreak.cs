/*
 * Runs an archer skill. After the screen darkens, the point frame fires an arrow from the
 * attacker's skillpoint to the target, and the arrow's landing spawns the skill hurt effect. Line
 * effects that reach a role add a hurt effect on that role. When the main target is struck, roles
 * carrying BuffFallInLove in skillBuffs are linked by a lightning chain. Each arrow and each
 * line-effect hit raises the action count.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 女爵技能 射手
/// </summary>
public class SkillHeartBreak : SkillProcess
{
    public SkillHeartBreak()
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
        SetActionCount(1, "弓箭运行");
        CreateArrow(attackRole.arrowName, attackRole.arrowType, 40, 55, attack, target, "skillpoint", "middle_center_point");
    }

    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        CreateAttackSfx(attackRole.skillHurtEffectName,false);
        SetActionCount(-1, "弓箭运行完毕");
    }

    /// <summary>
    ///   技能特效正播bouns后回调
    /// 被击中回调
    /// param 类型int 被击中的角色Id  
    /// </summary>
    public override void OnLineEffectReachTarget(object param = null)
    {
        // Convert.ToInt32 turns a null param into 0.
        int targetId = Convert.ToInt32(param);
        SetActionCount(1, "创建打击特效");
        CreateNotMissAttackSfxByTarget(attackRole.skillHurtEffectName, targetId);
    }

    public override void OnEffectStrikeEvent(int roleId = 0)
    {
        base.OnEffectStrikeEvent(roleId);
        // Only the main target's strike starts the chain. Strikes on other roles get the base
        // handling only.
        if (roleId != target)
        {
            return;
        }

        if (skillBuffs.Count > 0)
        {
            List<int> targets = new List<int>();
            foreach (KeyValuePair<int, List<Dictionary<string, bool>>> kv in skillBuffs)
            {
                foreach (Dictionary<string, bool> buff in kv.Value)
                {
                    foreach (KeyValuePair<string, bool> item in buff)
                    {
                        // The buff's bool value is not checked, only its key. A role is added once
                        // for each matching dictionary, so it can appear twice.
                        if (item.Key.Equals("BuffFallInLove"))
                        {
                            targets.Add(kv.Key);
                        }
                    }
                }
            } 

            // At least two linked roles are needed. For example, if roles 7 and 9 carry the buff,
            // targets is [7, 9] and lightning runs from 7 to 9.
            if (targets.Count >= 2)
            {
                List<int> backtargets = new List<int>();
                backtargets.Add(targets[1]);

                float duration = 0.5f;

                // The chain starts and is sourced at targets[0], and backtargets holds only
                // targets[1], so any third role collected is not linked.
                combatDelegate.CreateLightning(targets[0], targets[0], backtargets, "middle_center_point", "middle_center_point", duration, this, EmissionBaseType.chainLove);
            }

          
        }
    }


    public override void SfxFrameCallBack(string eventName, int roleId)
    {
        if (GameConstant.CombatDebug)
        {
            Log.Debug("<color=green>" + this.GetType().FullName + "</color>------>特效回调 " + eventName + "--> Role: " + roleId);
        }
        // Events other than effect end, hurt and strike are ignored.
        if (String.Equals(eventName, Constant.ROLE_ANIMATION_EFFECT_END))
        {
            OnEffectEndEvent(roleId);
        }
        else if (String.Equals(eventName, Constant.ROLE_ANIMATION_EFFECT_HURT))
        {
            OnEffectHurtEvent(roleId);
        }
        else if (String.Equals(eventName, Constant.ROLE_ANIMATION_EFFECT_STRIKE))
        {
            OnEffectStrikeEvent(roleId);
        }
    }

    /// <summary>
    /// Does nothing for this skill.
    /// </summary>
    public override void OnLineEffectReachEnd(object param = null)
    {

    }

}
