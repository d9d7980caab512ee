using UnityEngine;

/// <summary>
/// Plays the SKILL_1 clip and spawns the fixed liberty_skill_1_hurt effect on the attack-effect
/// frame.
/// </summary>
public class SkillForFreedom : SkillProcess
{
    public SkillForFreedom()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        this.PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.CreateAttackSfx("liberty_skill_1_hurt");
    }
}
