/*
 * Plays SKILL_1, and as soon as the base skill action has run it fires hurt at once and schedules
 * the strike through DelayProcessSkillStrike, with no attack-effect frame in between.
 */
using UnityEngine;

public class SkillAcid:SkillProcess
{
    public SkillAcid()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void DoPlaySkillAction()
    {
        base.DoPlaySkillAction();
        ProcessEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        
    }
    
    public void ProcessEffect()
    {
        OnSkillHurtEvent();
        DelayProcessSkillStrike();
    }
}
