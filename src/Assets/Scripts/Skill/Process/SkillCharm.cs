/*
 * Plays SKILL_2, and on the attack-effect frame spawns the fixed cupid_skill_2_hurt effect through
 * CreateAttackSfx.
 */
using UnityEngine;

public class SkillCharm:SkillProcess
{
    public SkillCharm()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_2;
    }
    
    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx("cupid_skill_2_hurt", false);
    }
}
