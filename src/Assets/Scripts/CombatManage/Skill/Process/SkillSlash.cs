/// <summary>
/// Plays the skill action and creates the attacker's attack hurt effect on the attack-effect frame.
/// </summary>
public class SkillSlash : SkillProcess
{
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
