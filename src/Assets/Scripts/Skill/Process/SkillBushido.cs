/*
 * Plays SKILL_1, and on the attack-effect frame spawns the caster's attack hurt effect through
 * CreateAttackSfx.
 */
using UnityEngine;

public class SkillBushido : SkillProcess
{
    public SkillBushido()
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
        CreateAttackSfx(attackRole.attackHurtEffectName, false);
    }
}
