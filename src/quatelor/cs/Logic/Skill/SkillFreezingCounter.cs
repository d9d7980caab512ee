using UnityEngine;

/// <summary>
/// Plays the ATTACK_1 clip and spawns the attacker's attackHurtEffectName effect on the
/// attack-effect frame.
/// </summary>
public class SkillFreezingCounter : SkillProcess
{
    public SkillFreezingCounter()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_ATTACK_1;
    }

    public override void OnPlay()
    {
        this.PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.CreateAttackSfx(attackRole.attackHurtEffectName);
    }
}
