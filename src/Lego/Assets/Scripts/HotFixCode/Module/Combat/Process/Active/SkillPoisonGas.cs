/// <summary>
/// The constructor sets nothing, so the default attack animation is used. On the attack-effect
/// frame, the attack hurt effect plays on each taker still in place.
/// </summary>
public class SkillPoisonGas : SkillProcess {

    public SkillPoisonGas() {

    }

    public override void OnPlay() {
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect() {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.attackHurtEffectName);
    }

}
