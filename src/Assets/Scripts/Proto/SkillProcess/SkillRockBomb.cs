
/// <summary>
/// After the black-screen cover, the frame point raises the pending action count and launches the
/// attacker's skill projectile. Arrival plays the hurt effect and lowers the count again.
/// </summary>
public class SkillRockBomb : SkillProcess
{
    public SkillRockBomb()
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
        CreateArrow(attackRole.skillArrowName, attackRole.arrowType, attackRole.arrowSpeed, 
        attackRole.arrowAngle, attack, target, "attackpoint", "middle_center_point", attackRole.arrowIsEffect);
    }

    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        CreateAttackSfx(attackRole.skillHurtEffectName, false);
        SetActionCount(-1, "弓箭运行完毕");
    }
}
