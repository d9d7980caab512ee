using UnityEngine;

public class SkillDragonStrike : SkillProcess
{
    public SkillDragonStrike()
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
        this.CreateAttackSfx(attackRole.attackHurtEffectName);
    }
}
