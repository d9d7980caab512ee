/// <summary>
/// Launches a projectile from the attacker's attack point to the target's centre on the animation's
/// point frame event. The action count goes up by one at launch and down by one when PlayArrowEnd
/// or OnLineEffectReachEnd runs; each line-effect hit on a listed taker adds one for its hurt
/// effect.
/// </summary>
public class SkillShoot : SkillProcess
{
    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void OnFrameEventPoint(System.Object sPoint = null)
    {
        base.OnFrameEventPoint(sPoint);
        this.SetActionCount(1, "弓箭运行");
        this.CreateArrow(attackRole.arrowName, attackRole.arrowType, attackRole.arrowSpeed, attackRole.arrowAngle, attack, target, "attackpoint", "middle_center_point", attackRole.arrowIsEffect, sPoint);
    }

    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        this.CreateAttackSfx(attackRole.arrowHurtEffectName);
        this.SetActionCount(-1, "弓箭运行完毕");
    }

    public override void OnLineEffectReachEnd(System.Object param = null)
    {
        base.OnLineEffectReachEnd(param);
        this.SetActionCount(-1, "弓箭运行完毕");
        this.OnSkillStrikeEvent();
    }

    public override void OnLineEffectReachTarget(System.Object param = null)
    {
        // The parameter is read as a role id. Every effect taker entry with that id gets its own
        // hurt effect and its own +1, so duplicate entries add more than one.
        int roleId = System.Convert.ToInt32(param);
        foreach (SkillEffData effData in this.effectTakers)
        {
            if (effData.takerId == roleId)
            {
                this.SetActionCount(1, "创建打击特效");
                this.CreateAttackSfxByTarget(attackRole.arrowHurtEffectName, effData);
            }
        }
    }
}
