/*
 * Plays SKILL_1. On the attack-effect frame it adds fairy_buff_hurt with its flag set to true,
 * fires hurt at once and defers the strike.
 */
using UnityEngine;

public class SkillDentistLicense:SkillProcess
{
    public SkillDentistLicense()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }
    
    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx("fairy_buff_hurt", true);
        OnSkillHurtEvent();
        DelayProcessSkillStrike();
    }
}
