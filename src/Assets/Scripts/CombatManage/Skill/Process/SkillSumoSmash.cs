/*
 * Runs the black cover effect. On the attack-effect frame it shakes the screen at once and creates
 * the attacker's skill hurt effect 0.1 seconds later through Utils.SetTimeout.
 */
using UnityEngine;

public class SkillSumoSmash : SkillProcess
{

    public SkillSumoSmash()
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
        combatDelegate.ShakeScreen();
        Utils.SetTimeout(() => {
            CreateAttackSfx(attackRole.skillHurtEffectName);
        }, 0.1f, false);
    }

}
