/// <summary>
/// Plays the skill action with the base default animation. On the attack-effect frame it spawns
/// attackHurtEffectName.
/// </summary>
public class SkillLifeSteal : SkillProcess
{
    public SkillLifeSteal()
    {

    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }
    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.attackHurtEffectName,false);
    }
}
