/*
 * 替嫁
 */
using DG.Tweening;

public class SkillSubstitute : SkillProcess
{   
    public SkillSubstitute()
    {
        // Zero duration, so any hit-back done through the base class is immediate.
        hitBackDuration = 0;
    }

    public override void OnPlay()
    {
        this.PlaySkillAction();
    }

    /// <summary>
    /// Plays no role animation. Action effect 2, the hurt effect and the strike all happen at once,
    /// then the count goes down by one.
    /// </summary>
    public override void DoPlaySkillAction()
    {
        this.OnPlayAttackActionAnimationEffect(2);
        this.OnSkillHurtEffect();
        this.OnSkillStrikeEvent();
        SetActionCount(-1, "没有动作");
    }
}
