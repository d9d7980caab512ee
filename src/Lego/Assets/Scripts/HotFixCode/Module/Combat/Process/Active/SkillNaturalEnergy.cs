/// <summary>
/// Calls RemoveAllStoneBuff for the caster before the first skill animation starts. On the
/// attack-effect frame it applies hurt and strike together, with no one-frame delay between them.
/// </summary>
public class SkillNaturalEnergy : SkillProcess {

    public SkillNaturalEnergy() {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay() {
        PlaySkillAction();
    }

    public override void DoPlaySkillAction() {
        // The buff removal runs before the base call, so it is done before the AP cost is paid and
        // the animation is played.
        combatDelegate.RemoveAllStoneBuff(attack);
        base.DoPlaySkillAction();
    }

    public override void OnFrameEventAttackEffect() {
        base.OnFrameEventAttackEffect();
        OnSkillHurtEvent();
        OnSkillStrikeEvent();
    }
}
