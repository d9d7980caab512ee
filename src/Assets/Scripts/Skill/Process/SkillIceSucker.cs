/*
 * Plays a ranged attack with a 0.1 second knockback duration. The point frame raises the action
 * count and fires the role's arrow using its own speed and angle. When the arrow lands it spawns
 * the arrow hurt effect and lowers the count, balancing the earlier raise.
 */
using UnityEngine;

/// <summary>
/// 寒冰吸取
/// </summary>
public class SkillIceSucker : SkillProcess
{
    public SkillIceSucker()
    {
        hitBackDuration = 0.1f;
        skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void OnFrameEventPoint(object sPoint = null)
    {
        base.OnFrameEventPoint(sPoint);
        SetActionCount(1, "弓箭运行");
        CreateArrow(attackRole.arrowName, attackRole.arrowType, attackRole.arrowSpeed, attackRole.arrowAngle, attack, target, "attackpoint", "middle_center_point");
    }

    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        CreateAttackSfx(attackRole.arrowHurtEffectName, false);
        SetActionCount(-1, "弓箭运行完毕");
    }
}
