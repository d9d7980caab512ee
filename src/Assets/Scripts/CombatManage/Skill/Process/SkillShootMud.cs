/// <summary>
/// Fires the attacker's projectile on the point frame event, adding one to the action count, then
/// creates the arrow hurt effect and subtracts one on arrival.
/// </summary>
public class SkillShootMud : SkillProcess
{
    public override void OnPlay()
    {
        this.PlaySkillAction();
    }

    public override void OnFrameEventPoint(System.Object sPoint = null)
    {
        base.OnFrameEventPoint(sPoint);
        this.SetActionCount(1, "弓箭运行");
        // Forwards the attacker's effect flag but not the frame-event point sPoint.
        this.CreateArrow(attackRole.arrowName, attackRole.arrowType, attackRole.arrowSpeed, attackRole.arrowAngle, attack, target, "attackpoint", "middle_center_point",attackRole.arrowIsEffect);
    }

    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        this.CreateAttackSfx(attackRole.arrowHurtEffectName);
        this.SetActionCount(-1, "弓箭运行完毕");
    }
}
