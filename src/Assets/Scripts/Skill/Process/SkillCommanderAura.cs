/*
 * Sets no animation name in its constructor, plays the skill action and spawns the attack hurt
 * effect on the attack-effect frame.
 */
using UnityEngine;

public class SkillCommanderAura:SkillProcess
{
    public SkillCommanderAura()
    {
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
