using UnityEngine;

/// <summary>
/// Starts with the black cover effect and spawns the attacker's skill hurt effect on the
/// attack-effect frame.
/// </summary>
public class SkillForFairness : SkillProcess
{
    public SkillForFairness()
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
