/*
 * Starts with the black cover effect and shakes the screen on the attack-effect frame instead of
 * spawning a hurt effect.
 */
using UnityEngine;

public class SkillEarthShake : SkillProcess
{
    public SkillEarthShake()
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
        this.combatDelegate.ShakeScreen();
    }
}
