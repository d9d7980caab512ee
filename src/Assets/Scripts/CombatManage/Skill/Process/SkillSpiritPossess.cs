/*
 * 	附体之魂
*/
using DG.Tweening;

public class SkillSpiritPossess : SkillProcess
{
    /// <summary>
    /// False until the first projectile lands. PlayArrowEnd uses it to tell the outgoing flight
    /// from the return flight.
    /// </summary>
    private bool isBack;
    public SkillSpiritPossess()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
        isBack = false;
    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        SetActionCount(1, "弓箭运行");
        // Adds one to the count and sends the projectile from the attacker's centre to the
        // target's centre.
        this.CreateArrow("banshee_skill_effect", attackRole.arrowType, attackRole.arrowTime, attackRole.arrowDelayTime, attackRole.arrowAngle, attack, target, "middle_center_point", "middle_center_point",true);
    }

    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        // On the first landing, the +1 for the return flight comes before the -1 for the outgoing
        // one, so the count never drops between them. The return flight reverses attacker and
        // target, and the hurt effect is created now. The second landing only subtracts the last
        // one.
        if (!isBack)
        {
            isBack = true;
            SetActionCount(1, "弓箭返回");
            this.CreateArrow("banshee_skill_effect", attackRole.arrowType, attackRole.arrowTime, attackRole.arrowDelayTime, attackRole.arrowAngle, target, attack, "middle_center_point", "middle_center_point", true);
            SetActionCount(-1, "弓箭运行完毕");
            this.CreateAttackSfx(attackRole.skillHurtEffectName);
        }
        else
        {
            SetActionCount(-1, "弓箭返回运行完毕");
        }
    }
}
