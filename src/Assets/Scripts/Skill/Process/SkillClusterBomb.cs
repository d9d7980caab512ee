/*
 * Plays SKILL_1. At the point frame it launches the configured arrow from attackpoint and passes
 * the frame parameter on to CreateArrow. On arrival it plays a fixed hurt effect.
 */
using UnityEngine;

public class SkillClusterBomb:SkillProcess
{
    public SkillClusterBomb()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }
    
    public override void OnPlay()
    {
        PlaySkillAction();
    }
    
    public override void OnFrameEventPoint(object sPoint=null)
    {
        base.OnFrameEventPoint(sPoint);
        // Matched by the decrement in PlayArrowEnd, so the arrow's flight is counted as one
        // pending action.
        SetActionCount(1, "弓箭运行");
        CreateArrow(attackRole.arrowName, attackRole.arrowType, attackRole.arrowSpeed, attackRole.arrowAngle, attack, target, "attackpoint", "middle_center_point", attackRole.arrowIsEffect, sPoint);
    }

    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        CreateAttackSfx("bajie_skill_1_hurt", false);
        SetActionCount(-1, "弓箭运行完毕");
    }
}
