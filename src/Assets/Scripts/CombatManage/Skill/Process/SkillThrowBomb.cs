/*
 * Throws a bomb on the point frame with the count raised by one. On landing it spawns the arrow
 * hurt effect on the target, creates the common fire hit effect and lowers the count.
 */
using DG.Tweening;

public class SkillThrowBomb : SkillProcess
{
    public SkillThrowBomb()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;
    }

    public override void OnPlay()
    {
        this.PlaySkillAction();
    }

    public override void OnFrameEventPoint(System.Object sPoint = null)
    {
        base.OnFrameEventPoint(sPoint);
        this.SetActionCount(1, "炸弹运行");
        this.CreateArrow(attackRole.arrowName, attackRole.arrowType, attackRole.arrowSpeed, attackRole.arrowAngle, attack, target, "attackpoint", "middle_center_point", attackRole.arrowIsEffect, sPoint);
    }

    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        combatDelegate.CreateSkillEffect(attackRole.arrowHurtEffectName, target, this);
        this.CreateAttackSfx(attackRole.commonFireGethit);
        this.SetActionCount(-1, "弓箭运行完毕");
    }
}
