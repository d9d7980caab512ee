/*
 * Starts with the black cover effect and spawns the attacker's skill hurt effect when the
 * attack-effect frame fires.
 */
using UnityEngine;

public class SkillDrumOfDeath : SkillProcess
{
    public SkillDrumOfDeath()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.CreateAttackSfx(attackRole.skillHurtEffectName);
    }

}
