/// <summary>
/// Runs the black cover effect. At its end, buff changes are applied and the action starts through
/// DoPlaySkillAction directly. On the point frame a projectile is launched with the count raised by
/// one, and on arrival the hurt effect is created and the count lowered by one.
/// </summary>
public class SkillTeethStrike : SkillProcess
{
    public SkillTeethStrike()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
    }

    public override void CoverBlackEffectEnd()
    {
        this.SkillBuffChanges();
        DoPlaySkillAction();
    }

    public override void OnFrameEventPoint(System.Object sPoint = null)
    {
        base.OnFrameEventPoint(sPoint);
        // The arrow name comes from the teeth amount; 3 gives "fairy_skill_arrow_3". The speed
        // position is fixed at 10.
        string arrowName = "fairy_skill_arrow_" + skillData.teethAmount;
        this.SetActionCount(1, "弓箭运行");
        this.CreateArrow(arrowName, attackRole.arrowType, 10f, attackRole.arrowAngle, attack, target, "attackpoint", "middle_center_point", attackRole.arrowIsEffect, sPoint);
    }

    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        this.CreateAttackSfx(attackRole.arrowHurtEffectName);
        this.SetActionCount(-1, "弓箭运行完毕");
    }
}
