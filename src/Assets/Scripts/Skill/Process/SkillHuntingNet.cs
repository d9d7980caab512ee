/*
 * Darkens the screen. On the point frame it fires the role's skill arrow at the target and passes
 * sPoint along. When the arrow lands, every buff in skillBuffs is applied through
 * ChangeBuffByData, the arrow hurt effect is spawned, and the action count raised for the arrow is
 * lowered again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 狩猎之地 猎人 主动技能
/// </summary>
public class SkillHuntingNet : SkillProcess
{
    public SkillHuntingNet()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        //黑屏
        CoverBlackEffect();
    }

    public override void OnFrameEventPoint(object sPoint = null)
    {
        base.OnFrameEventPoint(sPoint);
        SetActionCount(1, "弓箭运行");
        CreateArrow(attackRole.skillArrowName, attackRole.arrowType, attackRole.arrowSpeed, 50, attack, target, "attackpoint", "middle_center_point", attackRole.arrowIsEffect,sPoint);
    }

    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        AddBuff();
        CreateAttackSfx(attackRole.arrowHurtEffectName, false);
        SetActionCount(-1, "弓箭运行完毕");
    }

    private void AddBuff()
    {

        if (skillBuffs.Count > 0)
        {
            foreach (KeyValuePair<int, List<Dictionary<string, bool>>> kv in skillBuffs)
            {
                foreach (Dictionary<string, bool> buff in kv.Value)
                {
                    combatDelegate.ChangeBuffByData(kv.Key,buff);
                }
            }
        }
    }

    /// <summary>
    /// Empty override. This skill's buffs are applied by AddBuff when the arrow lands.
    /// </summary>
    public override void SkillBuffChanges()
    {
    }
}
