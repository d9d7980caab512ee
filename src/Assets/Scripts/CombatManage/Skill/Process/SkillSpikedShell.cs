/*
 * 吐刺
*/
using DG.Tweening;

public class SkillSpikedShell : SkillProcess
{
    public SkillSpikedShell()
    {
        // The count starts at 2 instead of the base value; OnFrameEventAttackEnd here subtracts
        // one.
        this.actionCount = 2;
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        this.PlaySkillAction();
    }

    /// <summary>
    /// Hurt and a delayed strike are applied as soon as the action starts, not on a frame event.
    /// </summary>
    public override void DoPlaySkillAction()
    {
        base.DoPlaySkillAction();
        this.ProcessEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
    }

    public override void OnFrameEventAttackEnd()
    {
        SetActionCount(-1, "特效结束");
    }

    public void ProcessEffect()
    {
        this.OnSkillHurtEvent();
        DelayProcessSkillStrike();
    }
}
