/*
 * Darkens the screen before the SKILL animation. On the attack-effect frame it spawns
 * skillHurtEffectName after the base handling.
 */
using UnityEngine;

public class SkillLionRoar : SkillProcess
{
    public SkillLionRoar()
    {
        Log.Debug("SkillLionRoar");
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }
    public override void OnPlay()
    {
        //黑屏
        CoverBlackEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.skillHurtEffectName, false);     
    }
}
