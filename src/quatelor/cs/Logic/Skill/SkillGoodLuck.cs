using UnityEngine;

/// <summary>
/// Plays the attack clip and spawns the attacker's attackHurtEffectName effect on the attack-effect
/// frame.
/// </summary>
public class SkillGoodLuck : SkillProcess
{
    public SkillGoodLuck()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;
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
