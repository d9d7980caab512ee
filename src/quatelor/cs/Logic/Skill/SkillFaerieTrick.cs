
/// <summary>
/// Plays the default skill clip, and at the point frame fires an arrow built from the attacker's
/// arrow settings at the target, passing no point. The arrow's end spawns the arrow hurt effect and
/// closes the action.
/// </summary>
public class SkillFaerieTrick : SkillProcess
{
    public SkillFaerieTrick(){ }

    public override void OnPlay()
    {
        this.PlaySkillAction();
    }

    public override void OnFrameEventPoint(object sPoint = null)
    {
        base.OnFrameEventPoint(sPoint);
        SetActionCount(1, "弓箭运行");
        this.CreateArrow(this.attackRole.arrowName, this.attackRole.arrowType, this.attackRole.arrowSpeed, this.attackRole.arrowAngle,
            this.attack, this.target, "attackpoint", "middle_center_point",
            this.attackRole.arrowIsEffect, null);
    }

    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        this.CreateAttackSfx(attackRole.arrowHurtEffectName);
        SetActionCount(-1, "弓箭运行完毕");
    }
}
