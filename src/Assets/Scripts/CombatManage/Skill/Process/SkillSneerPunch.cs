/// <summary>
/// Plays the plain attack animation as its skill action and creates the attacker's attack hurt
/// effect on the attack-effect frame.
/// </summary>
public class SkillSneerPunch : SkillProcess
{
    public SkillSneerPunch()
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
