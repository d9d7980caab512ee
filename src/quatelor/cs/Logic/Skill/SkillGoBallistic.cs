using UnityEngine;

/// <summary>
/// Starts with the black cover effect; it adds no attack-frame handling of its own.
/// </summary>
public class SkillGoBallistic : SkillProcess
{
    public SkillGoBallistic()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
    }
}
