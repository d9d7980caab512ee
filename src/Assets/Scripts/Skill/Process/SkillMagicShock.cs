/// <summary>
///魔冲击法师主动技能
/// </summary>
public class SkillMagicShock : SkillProcess
{
    public SkillMagicShock()
    {
         skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }
    /// <summary>
    /// Uses the ATTACK animation set in the constructor. On its attack-effect frame it spawns
    /// attackHurtEffectName after the base handling.
    /// </summary>
    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.attackHurtEffectName, false);
    }
}
