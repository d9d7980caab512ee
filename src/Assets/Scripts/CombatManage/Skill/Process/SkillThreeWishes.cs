/*
 * Runs the black cover effect, then on the attack-effect frame applies hurt and strike to the
 * takers at once.
 */
using DG.Tweening;

public class SkillThreeWishes : SkillProcess
{

    public SkillThreeWishes()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.OnSkillHurtEvent();
        this.OnSkillStrikeEvent();
    }
}
