/*
 * Plays the ATTACK animation, and fires hurt and strike together on the attack-effect frame.
 */
using UnityEngine;

public class SkillBlessOfChristmasTree:SkillProcess
{
    public SkillBlessOfChristmasTree()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;
    }
    
    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        OnSkillHurtEvent();
        OnSkillStrikeEvent();
    }
}
